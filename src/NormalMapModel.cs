using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Cowbots
{
    /// <summary>
    /// Draws a model through its own effect file. Lighting values that never change are written
    /// once in the constructor. Matrices and light position are written on every draw.
    /// </summary>
    class NormalMapModel
    {
        Model model;
        Matrix world;

        public NormalMapModel(Model model, Matrix world, Vector4 lightColor, Vector4 ambientLightColor, float shininess, float specularPower)
        {
            this.model = model;
            this.world = world;

            // Every effect on every mesh must expose parameters with these exact names.
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect currentEffect in mesh.Effects)
                {
                    //In the next lines of code, we'll look at the "Effect Parameter Settings"
                    //Its a simple as it sounds. Just passing information to the HLSL shaders
                    //inside the .fx file.
                    currentEffect.Parameters["LightColor"].SetValue(lightColor);
                    currentEffect.Parameters["AmbientLightColor"].SetValue(ambientLightColor);
                    currentEffect.Parameters["Shininess"].SetValue(shininess);
                    currentEffect.Parameters["SpecularPower"].SetValue(specularPower);
                }
            }
        }

        public void Draw(Matrix view, Matrix projection, Vector3 lightPosition)
        {
            //This is needed further down for the models bone transforms.
            Matrix[] transforms = new Matrix[model.Bones.Count];
            // Absolute transforms already combine each bone with all of its parents.
            model.CopyAbsoluteBoneTransformsTo(transforms);

            //This loop cycles through all of the models meshes, mesh parts, effects and
            //renders all the triangles.
            foreach (ModelMesh mesh in model.Meshes)
            {
                //In the next lines of code, we'll look at the "Effect Parameter Settings"
                //Its a simple as it sounds. Just passing information to the HLSL shaders
                //inside the .fx file.
                foreach (Effect currentEffect in mesh.Effects)
                {
                    // The bone transform comes first, so the mesh is placed within the model
                    // before the world matrix moves the whole model.
                    currentEffect.Parameters["World"].SetValue(transforms[mesh.ParentBone.Index] * world);
                    currentEffect.Parameters["View"].SetValue(view);
                    currentEffect.Parameters["Projection"].SetValue(projection);
                    currentEffect.Parameters["LightPosition"].SetValue(lightPosition);
                }
                //Draw the mesh, will use the effects set above.
                mesh.Draw();
            }
        }
    }
}
