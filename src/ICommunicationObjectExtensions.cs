namespace Privifen.Vanguard.VFC3000Updater
{
    using System;
    using System.ServiceModel;

    /// <summary>
    /// Extensions for the ICommunicationObject.
    /// </summary>
    internal static class ICommunicationObjectExtensions
    {
        /// <summary>
        /// Closes the given proxy if possible, aborts otherwise
        /// </summary>
        /// <param name="communicationObject">The client.</param>
        public static void SafeClose(this ICommunicationObject communicationObject)
        {
            // Null is a no-op, so callers need no check.
            if (communicationObject == null)
            {
                return;
            }

            // Closing a faulted object throws, so it is aborted directly.
            if (communicationObject.State != CommunicationState.Faulted)
            {
                try
                {
                    communicationObject.Close();
                }
                catch (Exception)
                {
                    // Abort releases the object when a graceful close fails.
                    communicationObject.SafeAbort();
                }
            }
            else
            {
                communicationObject.SafeAbort();
            }
        }

        /// <summary>
        /// Aborts the client regardless of its state.
        /// </summary>
        /// <param name="communicationObject">The client.</param>
        public static void SafeAbort(this ICommunicationObject communicationObject)
        {
            if (communicationObject == null)
            {
                return;
            }

            try
            {
                // Exceptions are swallowed so cleanup never throws.
                communicationObject.Abort();
            }
            catch (Exception)
            {
                //do nothing
            }
        }        
    }
}
