// Stand-in for InControl's PlayerTwoAxisAction: a vector made from four one-axis actions.
namespace InControl
{
    public class PlayerTwoAxisAction : TwoAxisInputControl
    {
        private readonly PlayerAction negativeX, positiveX, negativeY, positiveY;

        internal PlayerTwoAxisAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction)
        {
            negativeX = negativeXAction;
            positiveX = positiveXAction;
            negativeY = negativeYAction;
            positiveY = positiveYAction;
        }

        /// <summary>Set to have up read as negative y.</summary>
        public bool InvertYAxis { get; set; }

        public BindingSourceType LastInputType
        {
            get
            {
                PlayerAction latest = negativeX;
                foreach (PlayerAction a in new[] { positiveX, negativeY, positiveY })
                {
                    if (a.LastInputTypeChangedTick > latest.LastInputTypeChangedTick)
                    {
                        latest = a;
                    }
                }
                return latest.LastInputType;
            }
        }

        internal void Update(ulong updateTick)
        {
            float y = positiveY.Value - negativeY.Value;
            UpdateWithAxes(positiveX.Value - negativeX.Value, InvertYAxis ? -y : y, updateTick);
        }
    }
}
