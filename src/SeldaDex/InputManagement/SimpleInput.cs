using System;
using System.Collections.Generic;

namespace SeldaDex.InputManagement
{
    /// <summary>
    /// Named input channels shared between the input sources (such as the on-screen controls) and
    /// the readers. A source creates an AxisInput or ButtonInput for a channel, starts tracking it
    /// and writes its value; readers query the channel by name.
    /// </summary>
    public static class SimpleInput
    {
        /// <summary>
        /// Raised once a frame by UpdateInput, before button edges are computed, so sources can
        /// write their current values.
        /// </summary>
        public static event Action OnUpdate;

        private static readonly Dictionary<string, AxisInput> axisChannels = new Dictionary<string, AxisInput>();

        private static readonly Dictionary<string, ButtonInput> buttonChannels = new Dictionary<string, ButtonInput>();

        /// <summary>
        /// Lets the sources write their values, then computes each button's press and release
        /// edges for this frame. Called once a frame by the game's input manager.
        /// </summary>
        public static void UpdateInput()
        {
            OnUpdate?.Invoke();
            foreach (ButtonInput button in buttonChannels.Values)
            {
                button.UpdateEdges();
            }
        }

        /// <summary>
        /// Current value of a tracked axis channel, 0 when nothing tracks it.
        /// </summary>
        public static float GetAxis(string channel)
        {
            return axisChannels.TryGetValue(channel, out AxisInput axis) ? axis.value : 0f;
        }

        /// <summary>
        /// True while the button of a tracked channel is held.
        /// </summary>
        public static bool GetButton(string channel)
        {
            return buttonChannels.TryGetValue(channel, out ButtonInput button) && button.value;
        }

        /// <summary>
        /// True on the frame the button of a channel went down.
        /// </summary>
        public static bool GetButtonDown(string channel)
        {
            return buttonChannels.TryGetValue(channel, out ButtonInput button) && button.isDown;
        }

        /// <summary>
        /// True on the frame the button of a channel was released.
        /// </summary>
        public static bool GetButtonUp(string channel)
        {
            return buttonChannels.TryGetValue(channel, out ButtonInput button) && button.isUp;
        }

        /// <summary>
        /// An axis source bound to a channel name.
        /// </summary>
        public class AxisInput
        {
            /// <summary>
            /// Channel name the value is published under.
            /// </summary>
            public readonly string channel;

            /// <summary>
            /// Current axis value written by the source.
            /// </summary>
            public float value;

            /// <summary>
            /// Creates an untracked axis source for the channel.
            /// </summary>
            public AxisInput(string channel)
            {
                this.channel = channel;
            }

            /// <summary>
            /// Publishes this source under its channel; a later source for the same channel
            /// replaces it.
            /// </summary>
            public void StartTracking()
            {
                axisChannels[channel] = this;
            }

            /// <summary>
            /// Withdraws this source from its channel, if it is still the one published.
            /// </summary>
            public void StopTracking()
            {
                if (axisChannels.TryGetValue(channel, out AxisInput axis) && axis == this)
                {
                    axisChannels.Remove(channel);
                }
            }
        }

        /// <summary>
        /// A button source bound to a channel name, with press and release edges per frame.
        /// </summary>
        public class ButtonInput
        {
            /// <summary>
            /// Channel name the value is published under.
            /// </summary>
            public readonly string channel;

            /// <summary>
            /// True while the source holds the button.
            /// </summary>
            public bool value;

            internal bool isDown;

            internal bool isUp;

            private bool lastValue;

            /// <summary>
            /// Creates an untracked button source for the channel.
            /// </summary>
            public ButtonInput(string channel)
            {
                this.channel = channel;
            }

            /// <summary>
            /// Publishes this source under its channel; a later source for the same channel
            /// replaces it.
            /// </summary>
            public void StartTracking()
            {
                buttonChannels[channel] = this;
            }

            /// <summary>
            /// Withdraws this source from its channel, if it is still the one published.
            /// </summary>
            public void StopTracking()
            {
                if (buttonChannels.TryGetValue(channel, out ButtonInput button) && button == this)
                {
                    buttonChannels.Remove(channel);
                }
            }

            internal void UpdateEdges()
            {
                isDown = value && !lastValue;
                isUp = !value && lastValue;
                lastValue = value;
            }
        }
    }
}
