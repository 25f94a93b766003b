/*
 * Gives every API reply the same three fields: a message, a payload and a success flag.
 * Constructors default status to true, apart from the one that takes the flag explicitly. The
 * exception constructor sets status false and copies the exception's message, leaving data null.
 */
using System;


namespace jQueryTrainingWebService.Models
{
    public class StandardControllerResponse
    {
        public string message;
        public object data;
        public bool status;

        public StandardControllerResponse()
        {
            status = true;
        }

        public StandardControllerResponse(object data) : this()
        {
            this.data = data;
        }

        public StandardControllerResponse(object data, string message) : this(data)
        {
            this.message = message;
        }

        public StandardControllerResponse(bool status, string message)
        {
            this.status = status;
            this.message = message;
        }

        public StandardControllerResponse(Exception e)
        {
            status = false;
            message = e.Message;
        }
    }
}
