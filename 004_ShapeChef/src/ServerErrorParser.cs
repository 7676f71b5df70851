/*
 * Turns a server error code into a WebApiServerError by enum name, ignoring case; an unknown code
 * makes Enum.Parse throw.
 */
#region

using System;
using Lantevex.QuataTor.Data.ShapeLibrary.Online.WebApi.Exceptions;

#endregion

internal static class ServerErrorParser {
    #region Methods

    public static WebApiServerError ParseServerError(string errorCode) {
        return
            (WebApiServerError)Enum.Parse(typeof(WebApiServerError), errorCode, true);
    }

    #endregion
}
