// Stand-in for the GOG Galaxy user interface (plain: the sign-in always succeeds, answered on the next
// GalaxyInstance.ProcessData).
namespace Galaxy.Api
{
    public class IUser
    {
        private readonly GalaxyID galaxyID = new GalaxyID(1);
        internal bool signedIn;

        internal IUser()
        {
        }

        /// <summary>
        /// This stub ignores requireOnline, and sign-in always succeeds on the next ProcessData,
        /// whereas Galaxy itself can answer with OnAuthFailure.
        /// </summary>
        public void SignIn(bool requireOnline, IAuthListener listener)
        {
            GalaxyInstance.Post(() =>
            {
                signedIn = true;
                if (listener != null)
                {
                    listener.OnAuthSuccess();
                }
            });
        }

        public bool SignedIn()
        {
            return signedIn;
        }

        public bool IsLoggedOn()
        {
            return signedIn;
        }

        public GalaxyID GetGalaxyID()
        {
            if (!signedIn)
            {
                throw new GalaxyInstance.Error("The user is not signed in");
            }
            return galaxyID;
        }
    }
}
