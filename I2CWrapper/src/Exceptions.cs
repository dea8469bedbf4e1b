namespace I2CWrapper
{
    using System;

    /// <summary>
    /// Base Exception clas for all Dalrotro exceptions
    /// </summary>
    public class DalrotroException : Exception
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public DalrotroException()
        { }

        /// <summary>
        /// Constructor for exceptions, takes Exception message as string arguemzent
        /// </summary>
        /// <param name="message"></param>
        public DalrotroException(string message)
            : base(message)
        { }

        /// <summary>
        /// Constructor for exceptions, takes Exception message as string and inner exception
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public DalrotroException(string message, Exception inner)
            : base(message, inner)
        { }

    }

    /// <summary>
    /// Exception class that is thrown each time a failure happens while executing the dalrotro transmit method
    /// </summary>
    public class DalrotroTransmitException : DalrotroException
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public DalrotroTransmitException()
        { }

        /// <summary>
        /// Constructor for exceptions, takes Exception message as string arguemzent
        /// </summary>
        /// <param name="message"></param>
        public DalrotroTransmitException(string message)
            : base(message)
        { }

        /// <summary>
        /// Constructor for exceptions, takes Exception message as string and inner exception
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public DalrotroTransmitException(string message, Exception inner)
            : base(message, inner)
        { }
    }

    /// <summary>
    /// Exception class that is thrown each time a fatal failure happens while executing the dalrotro transmit method
    /// </summary>
    public class DalrotroTransmitFatalException : DalrotroException
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public DalrotroTransmitFatalException()
        { }

        /// <summary>
        /// Constructor for exceptions, takes Exception message as string arguemzent
        /// </summary>
        /// <param name="message"></param>
        public DalrotroTransmitFatalException(string message)
            : base(message)
        { }

        /// <summary>
        /// Constructor for exceptions, takes Exception message as string and inner exception
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public DalrotroTransmitFatalException(string message, Exception inner)
            : base(message, inner)
        { }
    }

    /// <summary>
    /// Exception class that is thrown each time a failure happens while receiving I2C messages
    /// </summary>
    public class HAVDocReceiveException : DalrotroException
    {
         /// <summary>
        /// Default constructor
        /// </summary>
        public HAVDocReceiveException()
        { }

        /// <summary>
        /// Constructor for exceptions, takes Exception message as string arguemzent
        /// </summary>
        /// <param name="message"></param>
        public HAVDocReceiveException(string message)
            : base(message)
        { }

        /// <summary>
        /// Constructor for exceptions, takes Exception message as string and inner exception
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public HAVDocReceiveException(string message, Exception inner)
            : base(message, inner)
        { }
    }

    /// <summary>
    /// Exception class that is thrown each time a failure happens while handling received I2C messages
    /// </summary>
    public class HAVDocHandleMsgException : DalrotroException
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public HAVDocHandleMsgException()
        { }

        /// <summary>
        /// Constructor for exceptions, takes Exception message as string arguemzent
        /// </summary>
        /// <param name="message"></param>
        public HAVDocHandleMsgException(string message)
            : base(message)
        { }

        /// <summary>
        /// Constructor for exceptions, takes Exception message as string and inner exception
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public HAVDocHandleMsgException(string message, Exception inner)
            : base(message, inner)
        { }
    }

    /// <summary>
    /// Exception class that is thrown each time a failure happens while handling data from database
    /// </summary>
    public class HAVDocDataBaseException : DalrotroException
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public HAVDocDataBaseException()
        { }

        /// <summary>
        /// Constructor for exceptions, takes Exception message as string arguemzent
        /// </summary>
        /// <param name="message"></param>
        public HAVDocDataBaseException(string message)
            : base(message)
        { }

        /// <summary>
        /// Constructor for exceptions, takes Exception message as string and inner exception
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public HAVDocDataBaseException(string message, Exception inner)
            : base(message, inner)
        { }
    }
}
