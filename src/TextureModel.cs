/*
 * Draws a loaded model with BasicEffect lighting built from the colors and specular values kept in
 * its fields. The constructor only stores settings. Every Draw computes bone transforms and
 * reapplies all lighting and matrices to each mesh's effects, so a changed LightColor,
 * AmbientLightColor or World takes effect on the next Draw.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Cowbots
{
    class TextureModel
    {
        private Model model;
        private Matrix world;
        private Vector4 lightColor;
        private Vector4 ambientLightColor;
        private float shininess;
        /// <summary>
        /// Passed to BasicEffect as SpecularPower, while shininess becomes a grey SpecularColor.
        /// </summary>
        private float specularPower;

        public Vector4 LightColor
        {
            get { return lightColor; }
            set { lightColor = value; }
        }

        public Vector4 AmbientLightColor
        {
            get { return ambientLightColor; }
            set { ambientLightColor = value; }
        }

        public Matrix World
        {
            get { return world; }
            set { world = value; }
        }

        public TextureModel(Model model, Matrix world, Vector4 lightColor, Vector4 ambientLightColor, float shininess, float specularPower)
        {
            this.model = model;
            this.world = world;
            this.lightColor = lightColor;
            this.ambientLightColor = ambientLightColor;
            this.shininess = shininess;
            this.specularPower = specularPower;
        }

        public void Draw(Matrix view, Matrix projection)
        {
            //This is needed further down for the models bone transforms.
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            //This loop cycles through all of the models meshes, mesh parts, effects and
            //renders all the triangles.
            foreach (ModelMesh mesh in model.Meshes)
            {
                // The foreach casts each effect to BasicEffect, so a mesh with any other effect
                // type throws InvalidCastException.
                foreach (BasicEffect effect in mesh.Effects)
                {
                    // Turns on the three default lights with their directions; the colors set
                    // below then replace the default colors. The W component of each Vector4 color
                    // is dropped.
                    effect.EnableDefaultLighting();
                    effect.AmbientLightColor = new Vector3(ambientLightColor.X, ambientLightColor.Y, ambientLightColor.Z);
                    //Below we have two directional lights being defined
                    effect.DirectionalLight0.DiffuseColor = new Vector3(lightColor.X, lightColor.Y, lightColor.Z);
                    effect.DirectionalLight0.SpecularColor = new Vector3(lightColor.X, lightColor.Y, lightColor.Z);
                    // The second light gets half the color: a light color of (1, 0.8, 0.6) gives
                    // (0.5, 0.4, 0.3).
                    effect.DirectionalLight1.DiffuseColor = new Vector3(lightColor.X, lightColor.Y, lightColor.Z) / 2;
                    effect.DirectionalLight1.SpecularColor = new Vector3(lightColor.X, lightColor.Y, lightColor.Z) / 2;
                    // Leaves two of the three default lights on.
                    effect.DirectionalLight2.Enabled = false;
                    effect.SpecularPower = specularPower;
                    // A shininess of 0.5 gives a specular color of (0.5, 0.5, 0.5).
                    effect.SpecularColor = new Vector3(shininess);
                    // The bone transform first places the mesh within the model, then world places
                    // the model in the scene.
                    effect.World = transforms[mesh.ParentBone.Index] * world;
                    effect.View = view;
                    effect.Projection = projection;
                }
                //Draw the mesh, will use the effects set above.
                mesh.Draw();
            }
        }
    }
}
