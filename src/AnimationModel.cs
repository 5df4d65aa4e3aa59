using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Rigid_Body_Animation_Pipeline;

namespace Cowbots {
    /// <summary>
    /// Draws a model driven by up to two players: a root player that moves the whole model and a
    /// rigid player that moves individual bones. Only the clip named "Take 001" is used from each
    /// set.
    /// </summary>
    class AnimationModel {
        Model model;                        // The model
        Matrix world;                       // The position of this model in the world

        RootAnimationPlayer rootPlayer;
        ModelAnimationClip rootClip;

        RigidAnimationPlayer player;        // Player for the mesh animation
        ModelAnimationClip clip;            // Mesh animation clip

        Vector4 lightColor;                 // Color of the directional lights
        Vector4 ambientLightColor;          // Color of the overall ambient light
        float shininess;                    // Shininess of the model
        float specularPower;                // Specular power of the model

        bool playing;
        bool paused;

        /// <summary>
        /// The position of the model in the world
        /// </summary>
        public Matrix World {
            get { return world; }
            set { world = value; }
        }

        /// <summary>
        /// The current key frame of the animation
        /// </summary>
        public int CurrentKeyFrame {
            // Only the rigid bone player is read; a NullReferenceException follows if the model
            // has no bone clip.
            get { return player.CurrentKeyFrame; }
            set { player.CurrentKeyFrame = value; }
        }

        /// <summary>
        /// The current animation time value
        /// </summary>
        public TimeSpan CurrentTimeValue {
            get { return player.CurrentTimeValue; }
            set { player.CurrentTimeValue = value; }
        }

        /// <summary>
        /// The light color to use when rendering
        /// </summary>
        public Vector4 LightColor {
            get { return lightColor; }
            set { lightColor = value; }
        }

        /// <summary>
        /// The ambient light to use when rendering
        /// </summary>
        public Vector4 AmbientLightColor {
            get { return ambientLightColor; }
            set { ambientLightColor = value; }
        }

        public bool Paused {
            get { return paused; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="model">Reference to the XNA model</param>
        /// <param name="world">World matrix for the model</param>
        /// <param name="lightColor">Color of the directional lights</param>
        /// <param name="ambientLightColor">
        /// Color of the ambient light in the scene
        /// </param>
        /// <param name="shininess">Shininess of the model</param>
        public AnimationModel(Model model, Matrix world,
                              Vector4 lightColor,
                              Vector4 ambientLightColor,
                              float shininess,
                              float specularPower) {
            // Save our model and world, and create our player
            this.model = model;
            this.world = world;

            // Look up our custom model data from the tag
            ModelData modelData = model.Tag as ModelData;
            // Both players are started below but stay frozen until Play, because Update advances
            // them only while playing is true. Until then, Draw shows the clip's starting pose.
            playing = false;
            paused = false;

            // Create our animation player
            if (modelData != null) {
                if (modelData.RootAnimationClips != null &&
                    modelData.RootAnimationClips.ContainsKey("Take 001")) {
                    // Create our clip and player
                    rootClip = modelData.RootAnimationClips["Take 001"];
                    rootPlayer = new RootAnimationPlayer();

                    // Hook animation completed event
                    rootPlayer.Completed += new EventHandler(Player_Completed);

                    // Start the first animation clip
                    rootPlayer.StartClip(rootClip, 1, TimeSpan.Zero);
                }

                if (modelData.ModelAnimationClips != null &&
                    modelData.ModelAnimationClips.ContainsKey("Take 001")) {
                    // Create our clip and player
                    clip = modelData.ModelAnimationClips["Take 001"];
                    // The transform array is sized to every bone, so any ModelBone.Index can be
                    // looked up in Draw.
                    player = new RigidAnimationPlayer(model.Bones.Count);

                    // Hook animation completed event
                    player.Completed += new EventHandler(Player_Completed);

                    // Start the first animation clip
                    player.StartClip(clip, 1, TimeSpan.Zero);
                }
            }

            // Save our light color and specular information
            this.lightColor = lightColor;
            this.ambientLightColor = ambientLightColor;
            this.shininess = shininess;
            this.specularPower = specularPower;
        }

        /// <summary>
        /// Update the model
        /// </summary>
        /// <param name="gameTime">GameTime of the application</param>
        public void Update(GameTime gameTime) {
            if (playing) {
                if (rootPlayer != null)
                    rootPlayer.Update(gameTime);
                if (player != null)
                    player.Update(gameTime);
            }
        }

        /// <summary>
        /// Render the model
        /// </summary>
        /// <param name="view">View matrix to use during rendering</param>
        /// <param name="projection">Projection matrix to use during rendering</param>
        public void Draw(Matrix view, Matrix projection) {
            // Determine if an animation is in progress
            Matrix[] bones = null;

            // Bones without a player fall back to rootMatrix * world, ignoring the model's own
            // bone hierarchy.
            if (player != null)
                bones = player.GetBoneTransforms();

            Matrix rootMatrix = Matrix.Identity;

            if (rootPlayer != null)
                rootMatrix = rootPlayer.GetCurrentTransform();

            // Render the model
            foreach (ModelMesh mesh in model.Meshes) {
                // Every mesh effect must be a BasicEffect, or the foreach cast throws.
                foreach (BasicEffect effect in mesh.Effects) {
                    // If there is an animation, replace the model
                    // matrix with the matrix from the player.
                    effect.EnableDefaultLighting();

                    effect.Projection = projection;
                    effect.View = view;

                    // Set the lighting values to our custom rendering parameters
                    effect.AmbientLightColor = new Vector3(ambientLightColor.X,
                                                           ambientLightColor.Y,
                                                           ambientLightColor.Z);
                    effect.DirectionalLight0.DiffuseColor = new Vector3(lightColor.X,
                                                                        lightColor.Y,
                                                                        lightColor.Z);
                    effect.DirectionalLight0.SpecularColor = new Vector3(lightColor.X,
                                                                         lightColor.Y,
                                                                         lightColor.Z);
                    // The second light has half the main light's strength; for example, a color of
                    // (1, 0.8, 0.6) becomes (0.5, 0.4, 0.3).
                    effect.DirectionalLight1.DiffuseColor = new Vector3(lightColor.X,
                                                                        lightColor.Y,
                                                                        lightColor.Z) / 2;
                    effect.DirectionalLight1.SpecularColor = new Vector3(lightColor.X,
                                                                         lightColor.Y,
                                                                         lightColor.Z) / 2;
                    effect.DirectionalLight2.Enabled = false;
                    effect.SpecularPower = specularPower;
                    // Shininess is used as a gray level, so 0.5 gives (0.5, 0.5, 0.5).
                    effect.SpecularColor = new Vector3(shininess);

                    // Update model bone world matrix, or just use model's
                    if (bones != null) {
                        effect.World = Matrix.Identity;

                        List<ModelBone> parents = new List<ModelBone>();
                        // The list runs from the mesh's bone up to the root. Multiplying in that
                        // order composes child-to-parent, which is XNA's row-vector order. Root
                        // motion and world are applied last.
                        GetParents(mesh.ParentBone, ref parents);

                        for (int i = 0; i < parents.Count; ++i)
                            effect.World *= bones[parents[i].Index];

                        effect.World *= rootMatrix * world;
                    } else
                        effect.World = rootMatrix * world;
                }

                // Render the mesh
                mesh.Draw();
            }
        }

        public void Play() {
            // If neither player exists, playing stays false and Play has no effect.
            if (!playing) {
                if (player != null && clip != null) {
                    player.StartClip(clip, 1, TimeSpan.MaxValue);
                    playing = true;
                }

                if (rootPlayer != null && rootClip != null) {
                    rootPlayer.StartClip(rootClip, 1, TimeSpan.MaxValue);
                    playing = true;
                }
            }
        }

        public void Pause() {
            // This is a toggle. The flag flips even when there is no player, and playing is left
            // unchanged.
            if(!paused) {
                if(player != null)
                    player.PauseClip();
                if(rootPlayer != null)
                    rootPlayer.PauseClip();

                paused = true;
            } else {
                if(player != null)
                    player.ResumeClip();
                if(rootPlayer != null)
                    rootPlayer.ResumeClip();

                paused = false;
            }
        }

        /// <summary>
        /// Called when the animation clip has completed
        /// </summary>
        private void Player_Completed(object sender, EventArgs e) {
            // This clears only playing; paused keeps its value.
            playing = false;
        }

        /// <summary>
        /// The given bone is added first, then each ancestor in turn, ending at the root, whose
        /// Parent is null.
        /// </summary>
        private void GetParents(ModelBone mesh, ref List<ModelBone> parents) {
            parents.Add(mesh);
            if (mesh.Parent == null) {
                return;
            }

            GetParents(mesh.Parent, ref parents);
        }
    }
}
