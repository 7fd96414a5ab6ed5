using System;

namespace MibeRio.LDBIM.Import.SessionImportLDBIM
{
    //when someone else create a new session in the database, the own session will loose
    public class LDBIMSessionLostException : Exception
    {
        public LDBIMSessionLostException(LDBIMImportSession session, string message = "Session Lost") : base(message)
        {
            Session = session;
        }

        /// <summary>
        /// The inner exception's message is added to the text, for example "Session Lost :
        /// timeout". innerException must not be null.
        /// </summary>
        public LDBIMSessionLostException(LDBIMImportSession session, Exception innerException) : base("Session Lost : " + innerException.Message, innerException)
        {
            Session = session;
        }

        public LDBIMImportSession Session { get; }
    }
}
