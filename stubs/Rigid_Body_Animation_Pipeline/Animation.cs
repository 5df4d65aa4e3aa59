// Stand-in for the Rigid_Body_Animation_Pipeline runtime (rigid body animation of XNA
// models), which no registry serves. Written from AnimationModel's calls: a model's Tag
// holds ModelData with its "Take 001" clips, each a list of keyframes (bone, time,
// transform); the players loop a clip, step through its keyframes and give the transforms.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Rigid_Body_Animation_Pipeline
{
    public class Keyframe
    {
        public int Bone;
        public TimeSpan Time;
        public Matrix Transform;
    }

    public class ModelAnimationClip
    {
        public TimeSpan Duration;
        public List<Keyframe> Keyframes = new List<Keyframe>();
    }

    public class ModelData
    {
        public Dictionary<string, ModelAnimationClip> RootAnimationClips = new Dictionary<string, ModelAnimationClip>();
        public Dictionary<string, ModelAnimationClip> ModelAnimationClips = new Dictionary<string, ModelAnimationClip>();
    }

    /// <summary>
    /// Reads ModelData from a model's .xnb: the root clips, then the model clips; each clip is
    /// a name, its duration and its keyframes (bone, time in ticks, transform).
    /// </summary>
    public class ModelDataReader : ContentTypeReader<ModelData>
    {
        protected override ModelData Read(ContentReader input, ModelData existingInstance)
        {
            ModelData modelData = new ModelData();
            ReadClips(input, modelData.RootAnimationClips);
            ReadClips(input, modelData.ModelAnimationClips);
            return modelData;
        }

        static void ReadClips(ContentReader input, Dictionary<string, ModelAnimationClip> clips)
        {
            int count = input.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string name = input.ReadString();
                ModelAnimationClip clip = new ModelAnimationClip();
                clip.Duration = TimeSpan.FromTicks(input.ReadInt64());
                int keyframes = input.ReadInt32();
                for (int k = 0; k < keyframes; k++)
                {
                    Keyframe keyframe = new Keyframe();
                    keyframe.Bone = input.ReadInt32();
                    keyframe.Time = TimeSpan.FromTicks(input.ReadInt64());
                    keyframe.Transform = input.ReadMatrix();
                    clip.Keyframes.Add(keyframe);
                }
                clips.Add(name, clip);
            }
        }
    }

    /// <summary>
    /// Plays a clip: loops it until its duration has passed, then raises Completed.
    /// </summary>
    public abstract class AnimationPlayer
    {
        ModelAnimationClip clip;
        TimeSpan currentTime;
        int currentKeyframe;
        float playbackRate;
        TimeSpan duration;
        TimeSpan elapsedPlaybackTime;
        bool paused;

        public event EventHandler Completed;

        public int CurrentKeyFrame
        {
            get { return currentKeyframe; }
            set
            {
                currentKeyframe = Math.Min(value, clip.Keyframes.Count);
                currentTime = currentKeyframe < clip.Keyframes.Count ? clip.Keyframes[currentKeyframe].Time : clip.Duration;
            }
        }

        public TimeSpan CurrentTimeValue
        {
            get { return currentTime; }
            set
            {
                currentTime = value;
                currentKeyframe = 0;
                Advance();
            }
        }

        public void StartClip(ModelAnimationClip clip, float playbackRate, TimeSpan duration)
        {
            this.clip = clip;
            this.playbackRate = playbackRate;
            this.duration = duration;
            currentTime = TimeSpan.Zero;
            currentKeyframe = 0;
            elapsedPlaybackTime = TimeSpan.Zero;
            paused = false;
            Reset();
        }

        public void PauseClip()
        {
            paused = true;
        }

        public void ResumeClip()
        {
            paused = false;
        }

        public void Update(GameTime gameTime)
        {
            if (clip == null || paused)
                return;

            TimeSpan time = TimeSpan.FromTicks((long)(gameTime.ElapsedGameTime.Ticks * playbackRate));
            if (duration != TimeSpan.MaxValue)
            {
                elapsedPlaybackTime += time;
                if (elapsedPlaybackTime > duration)
                {
                    if (Completed != null)
                        Completed(this, EventArgs.Empty);
                    return;
                }
            }

            currentTime += time;
            if (clip.Duration > TimeSpan.Zero)
                while (currentTime >= clip.Duration)
                {
                    currentTime -= clip.Duration;
                    currentKeyframe = 0;
                    Reset();
                }
            Advance();
        }

        void Advance()
        {
            while (currentKeyframe < clip.Keyframes.Count && clip.Keyframes[currentKeyframe].Time <= currentTime)
            {
                Apply(clip.Keyframes[currentKeyframe]);
                currentKeyframe++;
            }
        }

        protected abstract void Reset();

        protected abstract void Apply(Keyframe keyframe);
    }

    public class RootAnimationPlayer : AnimationPlayer
    {
        Matrix currentTransform;

        public Matrix GetCurrentTransform()
        {
            return currentTransform;
        }

        protected override void Reset()
        {
            currentTransform = Matrix.Identity;
        }

        protected override void Apply(Keyframe keyframe)
        {
            currentTransform = keyframe.Transform;
        }
    }

    public class RigidAnimationPlayer : AnimationPlayer
    {
        Matrix[] boneTransforms;

        public RigidAnimationPlayer(int count)
        {
            boneTransforms = new Matrix[count];
            Reset();
        }

        public Matrix[] GetBoneTransforms()
        {
            return boneTransforms;
        }

        protected override void Reset()
        {
            for (int i = 0; i < boneTransforms.Length; i++)
                boneTransforms[i] = Matrix.Identity;
        }

        protected override void Apply(Keyframe keyframe)
        {
            boneTransforms[keyframe.Bone] = keyframe.Transform;
        }
    }
}
