/*
 * Input wait statements that hold an action until a key, button or mouse event occurs. Each resets
 * a done flag in StartExecution, sets it from Unity's legacy Input queries in UpdateCommand, and
 * reports it through IsDone. SkipExecution sets the flag directly, so a skipped wait ends at once.
 * The flag is reset on every start, so a reused statement waits again each time it runs.
 */
using ZalveTec.References;
using ZalveTec.Utils;

namespace ZalveTec.Actions
{
    using UnityEngine;
    using UnityEngine.Assertions;

    [CBStatementTooltip("Halts execution of the cointaining CBAction until a key is pressed.")]
    [CBStatementMenuEntry("Input/Wait for Any Key")]
    [CBStatementMenuEntry("Wait/Wait for Any Key")]
    public class WaitForAnyKeyCommand : CBCommand
    {
        /// <summary>
        /// False until a held key is seen or the wait is skipped.
        /// </summary>
        bool done = false;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }

        public override bool Wait()
        {
            return true;
        }

        public override void StartExecution()
        {
            done = false;
        }

        public override void SkipExecution()
        {
            done = true;
        }

        public override bool IsDone()
        {
            return done;
        }

        public override void UpdateCommand()
        {
            // anyKey is true while any key or mouse button is held, so an input already held when
            // the wait starts ends it on the first update.
            if(UnityEngine.Input.anyKey)
            {
                done = true;
            }
        }
    }

    [CBStatementTooltip("Halts execution of the cointaining CBAction until the specified key is pressed or released.")]
    [CBStatementMenuEntry("Input/Wait for Button")]
    [CBStatementMenuEntry("Wait/Wait for Button")]
    public class WaitForButtonCommand : CBCommand
    {
        [SerializeField]
        private InputAxisRef buttonID;
        [SerializeField]
        private UpDownEnum buttonEvent;

        bool done = false;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }

        public override bool Wait()
        {
            return true;
        }

        public override bool IsDone()
        {
            return done;
        }

        public override void StartExecution()
        {
            done = false;
        }

        public override void SkipExecution()
        {
            done = true;
        }


        public override void UpdateCommand()
        {
            // done is overwritten on each update, so it is true only for the frame in which the up
            // or down event happens, and it returns to false on the next update. Other enum values
            // leave it unchanged.
            switch (buttonEvent)
            {
                case UpDownEnum.Up:
                    done = UnityEngine.Input.GetButtonUp(buttonID.AxisName);
                    break;
                case UpDownEnum.Down:
                    done = UnityEngine.Input.GetButtonDown(buttonID.AxisName);
                    break;
                default:
                    break;
            }
        }
    }

    [CBStatementTooltip("Halts execution of the cointaining SCLAction until the specified key is pressed.")]
    [CBStatementMenuEntry("Input/Wait for Key")]
    [CBStatementMenuEntry("Wait/Wait for Key")]
    public class WaitForKeyCommand : CBCommand
    {
        [SerializeField]
        private KeyCode key;
        [SerializeField]
        private UpDownEnum keyEvent;

        bool done = false;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }

        public override bool Wait()
        {
            return true;
        }

        public override void StartExecution()
        {
            done = false;
        }

        public override void SkipExecution()
        {
            done = true;
        }

        public override bool IsDone()
        {
            return done;
        }

        public override void UpdateCommand()
        {
            // Up or down is read for the configured key. The anyKey check that follows then also
            // sets done whenever any key or mouse button is held.
            switch (keyEvent)
            {
                case UpDownEnum.Up:
                    done = UnityEngine.Input.GetKeyUp(key);
                    break;
                case UpDownEnum.Down:
                    done = UnityEngine.Input.GetKeyDown(key);
                    break;
                default:
                    break;
            }

            if (UnityEngine.Input.anyKey)
            {
                done = true;
            }
        }
    }

    [CBStatementTooltip("Halts execution of the cointaining CBAction until the specified mouse button event occurs.")]
    [CBStatementMenuEntry("Input/Wait for Mouse Button")]
    [CBStatementMenuEntry("Wait/Wait for Mouse Button")]
    public class WaitForMouseButtonCommand : CBCommand
    {
        [SerializeField]
        private MouseButtonsEnum button;
        [SerializeField]
        private UpDownEnum buttonEvent;

        bool done = false;

        public override void ResolveReferences(IExposedPropertyTable resolver)
        {
        }

        public override bool Wait()
        {
            return true;
        }

        public override bool IsDone()
        {
            return done;
        }

        public override void StartExecution()
        {
            done = false;
        }

        public override void SkipExecution()
        {
            done = true;
        }

        public override void UpdateCommand()
        {
            switch (buttonEvent)
            {
                case UpDownEnum.Up:
                    // The enum value is cast to the button index that Input expects (0 left, 1
                    // right, 2 middle), so the enum's numbering has to match that.
                    done = UnityEngine.Input.GetMouseButtonUp((int)button);
                    break;
                case UpDownEnum.Down:
                    done = UnityEngine.Input.GetMouseButtonDown((int)button);
                    break;
                default:
                    break;
            }
        }
    }

}
