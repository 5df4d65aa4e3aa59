/*
 * Steps integer counters once per call to drive time-based effects. Every constructed action adds
 * itself to a shared static list, which keeps it alive and which UpdateAll walks; Delete takes it
 * out again. Update first tests the counter against its bounds for the current mode, wrapping,
 * reversing or deleting, and then moves it one step. Flash uses an oscillating counter to pulse
 * the opacity of a selected component, and removes itself once the component is deselected or its
 * screen is no longer active.
 */
#region using statements

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace Cowbots
{
    /// <summary>
    /// startValue and endValue are bounds, and actionMode gives the direction; subclasses read
    /// iterations in their own Update and call base.Update to advance it.
    /// </summary>
    abstract class Action
    {
        protected int iterations;
        protected int startValue;
        protected int endValue;

        /// <summary>
        /// Used only by Oscillate: true while the counter is counting down.
        /// </summary>
        private bool inverse;

        protected ActionMode actionMode;

        /// <summary>
        /// Shared by every action; the reference held here is what keeps an unstored action such as
        /// new Flash(...) running.
        /// </summary>
        private static List<Action> actions = new List<Action>();

        /// <summary>
        /// With ActionMode.None no bound test matches and the switch has no case, so the counter
        /// stays at 0 until the mode changes.
        /// </summary>
        public Action()
        {
            this.endValue = 0;
            this.startValue = 0;
            this.iterations = startValue;
            this.inverse = false;
            this.actionMode = ActionMode.None;

            actions.Add(this);
        }
        public Action(int endValue)
        {
            this.endValue = endValue;
            this.startValue = 0;
            this.iterations = startValue;
            this.inverse = false;
            this.actionMode = ActionMode.Forward;

            actions.Add(this);
        }
        public Action(ActionMode actionMode, int startValue, int endValue)
        {
            this.endValue = endValue;
            this.startValue = startValue;
            this.iterations = startValue;
            this.inverse = false;
            this.actionMode = actionMode;

            actions.Add(this);
        }
        /// <summary>
        /// Lets the counter start anywhere in the range; Flash uses this to start at endValue.
        /// </summary>
        public Action(ActionMode actionMode, int startValue, int endValue, int iterations)
        {
            this.endValue = endValue;
            this.startValue = startValue;
            this.iterations = iterations;
            this.inverse = false;
            this.actionMode = actionMode;

            actions.Add(this);
        }

        public virtual void Update()
        {
            // Bounds are tested before stepping, and a reset is followed by a step on the same
            // call. For LoopForward 0..3 the value after each call runs 1, 2, 3, 1, 2, 3.
            if (actionMode == ActionMode.LoopForward && iterations >= endValue)
                iterations = startValue;
            else if (actionMode == ActionMode.LoopBackwards && iterations <= endValue)
                iterations = startValue;
            else if (actionMode == ActionMode.Oscillate && iterations >= endValue && !inverse)
            {
                // Oscillate 0..3 from 0: the call that finds 3 flips the direction and steps to 2,
                // so values after each call run 1, 2, 3, 2, 1, 0, 1.
                iterations = endValue;
                inverse = true;
            }
            else if (actionMode == ActionMode.Oscillate && iterations <= startValue && inverse)
            {
                iterations = startValue;
                inverse = false;
            }
            else
                if ((actionMode == ActionMode.Forward && iterations >= endValue) || (actionMode == ActionMode.Backwards && iterations <= endValue))
                    Delete();

            // Delete only removes the action from the list; the step below still runs on that same
            // call.
            switch (actionMode)
            {
                case ActionMode.Forward:
                    iterations++;
                    break;
                case ActionMode.Backwards:
                    iterations--;
                    break;
                case ActionMode.LoopForward:
                    iterations++;
                    break;
                case ActionMode.LoopBackwards:
                    iterations--;
                    break;
                case ActionMode.Oscillate:
                    if (!inverse)
                        iterations++;
                    else
                        iterations--;
                    break;
            }
        }
        public static void UpdateAll()
        {
            // Walks backwards so an action that removes itself during Update does not shift an
            // unvisited entry into the index just passed; actions created during the loop land at
            // the end and first run on the next call.
            for (int a = actions.Count - 1; a >= 0; a--)
                actions[a].Update();
        }

        public virtual void Delete()
        {
            actions.Remove(this);
        }
    }

    class Flash: Action
    {
        private InteractiveScreenComponent component;

        /// <summary>
        /// The counter starts at time and oscillates between 0 and time, so opacity starts full and
        /// fades first. With time 10 the opacity written runs 255, 229.5, 204 and on down to 0,
        /// then back up.
        /// </summary>
        public Flash(int time, InteractiveScreenComponent component)
            : base(ActionMode.Oscillate, 0, time, time)
        {
            this.component = component;
        }

        public override void Update()
        {
            // When the screen stops being active the flash ends without restoring opacity, leaving
            // the last value written.
            if(component.Screen.ScreenState == ScreenState.Active)
                if (component.Selected)
                {
                    actionMode = ActionMode.Oscillate;
                    // Opacity is written before stepping, so each call shows the counter left by
                    // the previous call.
                    component.Opacity = ((float)iterations / (float)endValue) * 255;
                    base.Update();
                }
                else
                {
                    // Parking the counter at endValue and writing 255 before Delete leaves the
                    // component fully opaque.
                    actionMode = ActionMode.None;
                    iterations = endValue;
                    component.Opacity = 255;
                    Delete();
                }
            else
                Delete();
        }
    }
}
