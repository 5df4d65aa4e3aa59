using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Cowbots
{
    /// <summary>
    /// Main menu backdrop: a fixed camera on a 3D scene of static props and three looping animated
    /// characters.
    /// </summary>
    class MenuScene : Screen
    {
        Matrix view;
        Matrix projection;
        Matrix world;

        NormalMapModel floor;
        TextureModel wall;
        NormalMapModel table;
        NormalMapModel bottle;
        List<NormalMapModel> chairs;
        TextureModel cards;
        NormalMapModel dollars;
        List<AnimationModel> characters;

        Vector3 lightPosition;
        Color lightColor;
        Color ambientColor;

        public MenuScene(Viewport viewport)
            : base(viewport, null)
        {
            // A 45 degree field of view with the near plane at 1 and the far plane at 100, so
            // scene geometry farther than 100 units from the camera is clipped.
            projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45), viewport.AspectRatio, 1, 100);
            // The camera sits at (17, 18, 10) looking toward (-2, 16, -5.5), slightly downward,
            // and never moves.
            view = Matrix.CreateLookAt(new Vector3(17, 18, 10), new Vector3(-2, 16, -5.5f), Vector3.Up);
            world = Matrix.Identity;

            lightPosition = new Vector3(10, 20, 0);
            // As a vector each channel is 100/255, about 0.39. Ambient below is 180/255, about
            // 0.71, so ambient outweighs the directed light.
            lightColor = new Color(100, 100, 100);
            ambientColor = new Color(180, 180, 180);

            // Initialize floor
            floor = new NormalMapModel(Game1.screenManager.content.Load<Model>("Models/Screens/Main Menu/Floor"),
                Matrix.Identity, lightColor.ToVector4(), ambientColor.ToVector4(), 0, 16);

            // Initialize wall
            wall = new TextureModel(Game1.screenManager.content.Load<Model>("Models/Screens/Main Menu/Wall"),
                Matrix.Identity, lightColor.ToVector4(), ambientColor.ToVector4(), 0, 16);

            // Initialize table
            table = new NormalMapModel(Game1.screenManager.content.Load<Model>("Models/Screens/Main Menu/Table"),
                Matrix.Identity, lightColor.ToVector4(), ambientColor.ToVector4(), 0, 16);

            // Initialize bottle
            bottle = new NormalMapModel(Game1.screenManager.content.Load<Model>("Models/Screens/Main Menu/Bottle"),
                Matrix.Identity, lightColor.ToVector4(), ambientColor.ToVector4(), 0, 16);

            // Initialize chairs
            chairs = new List<NormalMapModel>();
            chairs.Add(new NormalMapModel(Game1.screenManager.content.Load<Model>("Models/Screens/Main Menu/Chair_01"),
                Matrix.Identity, lightColor.ToVector4(), ambientColor.ToVector4(), 0, 16));
            chairs.Add(new NormalMapModel(Game1.screenManager.content.Load<Model>("Models/Screens/Main Menu/Chair_02"),
                Matrix.Identity, lightColor.ToVector4(), ambientColor.ToVector4(), 0, 16));
            chairs.Add(new NormalMapModel(Game1.screenManager.content.Load<Model>("Models/Screens/Main Menu/Chair_03"),
                Matrix.Identity, lightColor.ToVector4(), ambientColor.ToVector4(), 0, 16));

            // Initialize cards
            cards = new TextureModel(Game1.screenManager.content.Load<Model>("Models/Screens/Main Menu/Cards"),
                Matrix.Identity, lightColor.ToVector4(), ambientColor.ToVector4(), 0, 16);

            // Initialize dollars
            dollars = new NormalMapModel(Game1.screenManager.content.Load<Model>("Models/Screens/Main Menu/Dollars"),
                Matrix.Identity, lightColor.ToVector4(), ambientColor.ToVector4(), 0, 16);

            // Initialize characters
            characters = new List<AnimationModel>();
            // Rotation is applied before translation, so each character turns in place and then
            // moves to its seat.
            characters.Add(new AnimationModel(Game1.screenManager.content.Load<Model>("Models/Screens/Main Menu/Character_01"),
                Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(-8.939f), MathHelper.ToRadians(-1.144f), MathHelper.ToRadians(7.325f)) * 
                Matrix.CreateTranslation(3.358f, 12.301f, -13.495f), lightColor.ToVector4(), ambientColor.ToVector4(), 0, 16));
            // Play starts right after loading, so the animations already run when the screen first
            // updates.
            characters[0].Play();
            characters.Add(new AnimationModel(Game1.screenManager.content.Load<Model>("Models/Screens/Main Menu/Character_02"),
                Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(104.451f), MathHelper.ToRadians(0), MathHelper.ToRadians(0)) * 
                Matrix.CreateTranslation(-13.321f, 12.301f, -3.326f), lightColor.ToVector4(), ambientColor.ToVector4(), 0, 16));
            characters[1].Play();
            characters.Add(new AnimationModel(Game1.screenManager.content.Load<Model>("Models/Screens/Main Menu/Character_03"),
                Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(180), MathHelper.ToRadians(-5), MathHelper.ToRadians(0)) * 
                Matrix.CreateTranslation(0.384f, 12.301f, 5), lightColor.ToVector4(), ambientColor.ToVector4(), 0, 16));
            characters[2].Play();

        }

        public override void Update(GamePadState[] gamePadStates, GamePadState[] previousGamePadStates, GameTime gameTime)
        {
            // Characters advance before the base update so their poses are current for this frame.
            foreach (AnimationModel animation in characters)
                animation.Update(gameTime);

            base.Update(gamePadStates, previousGamePadStates, gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The 3D scene is drawn only in these three states; in any other state only the base
            // drawing happens.
            if (screenState == ScreenState.Active || screenState == ScreenState.TransitionOut || screenState == ScreenState.Paused)
            {
                floor.Draw(view, projection, lightPosition);
                // Wall and cards are TextureModels, whose Draw takes no light position.
                wall.Draw(view, projection);
                table.Draw(view, projection, lightPosition);
                bottle.Draw(view, projection, lightPosition);
                foreach (NormalMapModel chair in chairs)
                    chair.Draw(view, projection, lightPosition);
                cards.Draw(view, projection);
                dollars.Draw(view, projection, lightPosition);
                foreach (AnimationModel animation in characters)
                    animation.Draw(view, projection);
            }
            // Called last so whatever the base draws lands on top of the 3D scene.
            base.Draw(spriteBatch);
        }

    }
}
