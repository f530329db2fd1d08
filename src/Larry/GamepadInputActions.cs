/*
 * Builds the gamepad action set, with default gamepad bindings: named actions for cursor and
 * character movement, interaction, text and cutscene skipping, and menu and panel toggles. The
 * constructor is private, so instances come only from CreateDefaultBindings, which creates the
 * actions and then binds controls to them. The eight single-direction movement actions stay
 * private. They are reachable only through the two two-axis actions built from them.
 */
using InControl;

namespace ZalveTec.Larry
{
    public class GamepadInputActions : PlayerActionSet
    {
        /// <summary>
        /// Single-direction inputs that feed MoveCursorDirectionAction; they are bound but not
        /// exposed.
        /// </summary>
        private PlayerAction MoveCursorLeftAction;
        private PlayerAction MoveCursorRightAction;
        private PlayerAction MoveCursorUpAction;
        private PlayerAction MoveCursorDownAction;

        /// <summary>
        /// Single-direction inputs that feed MoveCharacterDirectionAction.
        /// </summary>
        private PlayerAction MoveCharacterLeftAction;
        private PlayerAction MoveCharacterRightAction;
        private PlayerAction MoveCharacterUpAction;
        private PlayerAction MoveCharacterDownAction;

        /// <summary>
        /// Each combines four direction actions into one two-dimensional value per stick.
        /// </summary>
        public readonly PlayerTwoAxisAction MoveCursorDirectionAction;
        public readonly PlayerTwoAxisAction MoveCharacterDirectionAction;

        public readonly PlayerAction UseAction;
        public readonly PlayerAction UseItemAction;
        public readonly PlayerAction ExamineAction;
        public readonly PlayerAction SkipTextAction;

        public readonly PlayerAction SkipCutsceneAction;
        public readonly PlayerAction ToggleMenuAction;
        public readonly PlayerAction TogglePhoneAction;
        public readonly PlayerAction ToggleInventoryAction;

        public readonly PlayerAction ToggleUnterAction;
        public readonly PlayerAction ToggleTimberAction;
        public readonly PlayerAction ToggleSnoopsAction;

        /// <summary>
        /// Every single-direction action must exist before the two-axis actions are built from it,
        /// so the order here matters.
        /// </summary>
        private GamepadInputActions()
        {
            MoveCursorLeftAction  = CreatePlayerAction( "Move Cursor Left"  );
            MoveCursorRightAction = CreatePlayerAction( "Move Cursor Right" );
            MoveCursorUpAction    = CreatePlayerAction( "Move Cursor Up"    );
            MoveCursorDownAction  = CreatePlayerAction( "Move Cursor Down"  );

            MoveCharacterLeftAction  = CreatePlayerAction( "Move Character Left"  );
            MoveCharacterRightAction = CreatePlayerAction( "Move Character Right" );
            MoveCharacterUpAction    = CreatePlayerAction( "Move Character Up"    );
            MoveCharacterDownAction  = CreatePlayerAction( "Move Character Down"  );

            // Argument order is negative X, positive X, negative Y, positive Y, hence left, right,
            // down, up.
            MoveCursorDirectionAction = CreateTwoAxisPlayerAction( MoveCursorLeftAction, MoveCursorRightAction, MoveCursorDownAction, MoveCursorUpAction );
            MoveCharacterDirectionAction = CreateTwoAxisPlayerAction( MoveCharacterLeftAction, MoveCharacterRightAction, MoveCharacterDownAction, MoveCharacterUpAction );

            UseAction  = CreatePlayerAction( "Use"  );
            UseItemAction  = CreatePlayerAction( "Use Item"  );
            ExamineAction  = CreatePlayerAction( "Examine"  );
            SkipTextAction = CreatePlayerAction( "Skip Text" );

            SkipCutsceneAction   = CreatePlayerAction( "Skip Cutscenes" );
            TogglePhoneAction      = CreatePlayerAction( "Toggle Phone" );
            ToggleMenuAction     = CreatePlayerAction( "Toggle Menu" );
            ToggleInventoryAction = CreatePlayerAction( "Toggle Inventory"  );

            ToggleUnterAction = CreatePlayerAction( "Toggle Unter" );
            ToggleTimberAction = CreatePlayerAction( "Toggle Timber" );
            ToggleSnoopsAction = CreatePlayerAction( "Toggle Snoops" );
        }

        /// <summary>
        /// Default bindings are added to a fresh set: the right stick moves the cursor and the left
        /// stick moves the character.
        /// </summary>
        public static GamepadInputActions CreateDefaultBindings()
        {
            var playerActions = new GamepadInputActions();

            playerActions.MoveCursorLeftAction.AddDefaultBinding( InputControlType.RightStickLeft );
            playerActions.MoveCursorRightAction.AddDefaultBinding( InputControlType.RightStickRight );
            playerActions.MoveCursorUpAction.AddDefaultBinding( InputControlType.RightStickUp );
            playerActions.MoveCursorDownAction.AddDefaultBinding( InputControlType.RightStickDown );

            playerActions.MoveCharacterLeftAction.AddDefaultBinding( InputControlType.LeftStickLeft );
            playerActions.MoveCharacterRightAction.AddDefaultBinding( InputControlType.LeftStickRight );
            playerActions.MoveCharacterUpAction.AddDefaultBinding( InputControlType.LeftStickUp );
            playerActions.MoveCharacterDownAction.AddDefaultBinding( InputControlType.LeftStickDown );

            playerActions.UseAction.AddDefaultBinding( InputControlType.Action1 );
            playerActions.ExamineAction.AddDefaultBinding( InputControlType.Action2 );
            playerActions.UseItemAction.AddDefaultBinding( InputControlType.Action4 );

            // Action1 is bound to both Use and SkipText, so one press triggers both actions.
            playerActions.SkipTextAction.AddDefaultBinding( InputControlType.Action1 );

            playerActions.SkipCutsceneAction.AddDefaultBinding( InputControlType.Options );
            // Start is also bound to TogglePhone, and Options to ToggleMenu, so either button
            // triggers two actions at once.
            playerActions.SkipCutsceneAction.AddDefaultBinding( InputControlType.Start );

            playerActions.TogglePhoneAction.AddDefaultBinding( InputControlType.Start );
            playerActions.TogglePhoneAction.AddDefaultBinding( InputControlType.TouchPadButton );

            // ToggleMenu gets two bindings, Back here and Options below.
            playerActions.ToggleMenuAction.AddDefaultBinding( InputControlType.Back );

            playerActions.ToggleMenuAction.AddDefaultBinding( InputControlType.Options );

            playerActions.ToggleInventoryAction.AddDefaultBinding( InputControlType.DPadUp );
            playerActions.ToggleTimberAction.AddDefaultBinding( InputControlType.DPadLeft );
            playerActions.ToggleUnterAction.AddDefaultBinding( InputControlType.DPadRight );
            // Snoops is on the right trigger, while the other panel toggles use the D-pad.
            playerActions.ToggleSnoopsAction.AddDefaultBinding( InputControlType.RightTrigger );

            return playerActions;
        }
    }
}
