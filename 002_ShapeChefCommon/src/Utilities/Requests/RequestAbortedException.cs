/*
 * Thrown when a request is executed after being aborted; the public constructors always supply a
 * fixed message.
 */
using System;

namespace Lantevex.QuataTor.Common.Utilities.Requests
{
	public class RequestAbortedException : Exception
	{
		public RequestAbortedException()
			: this(null)
		{
		}

		public RequestAbortedException(Exception innerException)
			: this("The request was aborted.", innerException)
		{
		}

		protected RequestAbortedException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
