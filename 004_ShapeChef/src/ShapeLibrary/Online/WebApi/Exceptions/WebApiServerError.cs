using System;

namespace Lantevex.QuataTor.Data.ShapeLibrary.Online.WebApi.Exceptions {
    /// <summary>
    /// Specifies the Shape Library Web API error codes that can be returned by the server.
    /// </summary>
    public enum WebApiServerError {

        // 400 - Bad Request

        /// <summary>
        /// The operation could not be performed because an HTTPS URL is required.
        /// </summary>
        HttpsRequired,
        /// <summary>
        /// The operation could not be performed because either no "Content-Type" header was provided,
        /// or the request content type was not configured to be "application/json".
        /// </summary>
        ContentTypeJsonRequired,
        /// <summary>
        /// The operation could not be performed because either no "Content-Type" header was provided,
        /// or the content type is neither "application/json" nor "application/x-www-form-urlencoded".  Note that the 
        /// "*Account.Controller" and "*Auth.Controller" controllers per convention accept POST requests containing 
        /// a "x-www-form-urlencoded" form data body.
        /// </summary>
        ContentTypeJsonOrFormDataRequired,
        /// <summary>
        /// The operation could not be performed because the request body does not follow the required JSON-structure to contain a
        /// valid serialized version of the accepted object type.
        /// </summary>
        InvalidRequestBody,
        /// <summary>
        /// The operation could not be performed because the email service failed to send the email. This can for example happen
        /// because of an underlying timeout.
        /// </summary>
        SendEmailFailed,

        // 401 - Unauthorized

        /// <summary>
        /// The operation could not be performed because an authentication failure occured.
        /// </summary>
        AuthenticationFailed,
        /// <summary>
        /// The operation could not be performed because the requesting party is not authorized. This would usually be a permission error.
        /// </summary>
        AuthorizationFailed,

        // 402 - Payment Required

        /// <summary>
        /// The operation could not be performed because a payment is required.
        /// </summary>
        PaymentRequired,
        /// <summary>
        /// The target Shape Library is currently suspended, because no payment has been received for an extended period of time.
        /// </summary>
        ShapeLibrarySuspended,
        /// <summary>
        /// The target Shape Library is in Trial Mode, and the trial period has expired.
        /// </summary>
        TrialExpired,
        /// <summary>
        /// All subscriptions to the target Shape Library have been cancelled.
        /// </summary>
        SubscriptionCanceled,
        /// <summary>
        /// The operation is not allowed because the storage quota for the target Shape Library has been exceeded.  Note that the quota is
        /// managed for the Shape Library on its own, and not across all Shape Libraries associated with the account of a user.
        /// </summary>
        StorageQuotaExceeded,
        /// <summary>
        /// The operation is not allowed because the query or modification rate for the target Shape Library has been exceeded.  Note that the rate
        /// is managed for the Shape Library on its own, and not across all Shape Libraries associated with the account of a user.
        /// </summary>
        RateLimitExceeded,
        /// <summary>
        /// The operation is not allowed because the number of Shape Library Users in the target Shape Library has reached the max allowed.  Note that the max number
        /// of users allowed is managed for the Shape Library on its own, and not across all Shape Libraries associated with the account of a user.
        /// </summary>
        MaxUsersReached,
        /// <summary>
        /// The operation to delte another admin membership to a Shape Library could not be performed because the account would then have 0 admins remaining in the Shape Library.
        /// </summary>
        CannotDeleteLastAdmin,

        // 404 - Not Found

        /// <summary>
        /// A generic resource-not-found-error about some resource being referenced by an URL could not be found.
        /// Note that this error usually indicates that a request was made to a non-existing API method URL (e.g. because of a typo).
        /// For example when a GET request is made to GET /shapelibs/1/categoriez.
        /// </summary>
        ResourceNotFound,
        /// <summary>
        /// The account indicated by an URL path in an API call could not be found.  For example when a GET request was made to 
        /// GET /accounts/48398059/shapelibs, but the account with id 48398059 the account could not be found.
        /// This would typically be an error during testing, when the caller refers to non-existing id such as 123.  Note that
        /// normally a regular end user should never encounter this error, as the API client software should eliminate such errors.
        /// </summary>
        AccountNotFound,
        /// <summary>
        /// The Shape Library indicated by an URL path in an API call could not be found.  For example when a GET request was made to 
        /// GET /shapelibs/48398059, but the Shape Library with id 48398059 the account could not be found.
        /// This would typically be an error during testing, when the caller refers to non-existing id such as 123.  Note that
        /// normally a regular end user should never encounter this error, as the API client software should eliminate such errors.
        /// </summary>
        ShapeLibraryNotFound,
        /// <summary>
        /// The category indicated by an URL path in an API call could not be found.  For example when a GET request was made to 
        /// GET /shapelibs/48398059/categories/48399052, but the category with id 48399052 the account could not be found.
        /// This would typically be an error during testing, when the caller refers to non-existing id such as 123.  Note that
        /// normally a regular end user should never encounter this error, as the API client software should eliminate such errors.        /// </summary>
        CategoryNotFound,
        /// <summary>
        /// The shape indicated by an URL path in an API call could not be found.  For example when a GET request was made to 
        /// GET /shapelibs/48398059/shapes/48399052, but the shape with id 48399052 the account could not be found.
        /// This would typically be an error during testing, when the caller refers to non-existing id such as 123.  Note that
        /// normally a regular end user should never encounter this error, as the API client software should eliminate such errors.
        /// </summary>
        ShapeNotFound,
        /// <summary>
        /// The membership indicated by an URL path in an API call could not be found.  For example when a GET request was made to 
        /// GET /shapelibs/48398059/shapelibusers/48399052, but the user with shape library id 48398059 and account id id 48399052 the account could not be found.
        /// This would typically be an error during testing, when the caller refers to non-existing id such as 123.  Note that
        /// normally a regular end user should never encounter this error, as the API client software should eliminate such errors.
        /// </summary>
        ShapeLibraryUserNotFound,

        // 405 - Method not allowed
        /// <summary>
        /// Indicates that the URL path matched an existing Web API endpoint, but that the HTTP verb is not matached by the endpoint.  For example when an API method exists for
        /// GET /accounts/48398059/shapelibs, but the request is a POST request to POST /accounts/48398059/shapelibs.
        /// This would typically be an error during testing, when the test has been misconfigured to use a wrong HTTP verb.  Note that
        /// normally a regular end user should never encounter this error, as the API client software should eliminate such errors.
        /// </summary>
        MethodNotAllowed,

        // 409 - Conflict

        /// <summary>
        /// The operation to create a new account could not be performed because one already exists with the same email.  Note that only one account
        /// can exist with a given email at any given time.
        /// </summary>
        AccountExistsAlready,
        /// <summary>
        /// The operation to add a user to a Shape Library could not be performed because a Shape Library User already exists for the given email.  Note that only one account
        /// can be associated with a given Shape Library User in a given Shape Library at any given time.
        /// </summary>
        UserExistsAlready,
        /// <summary>
        /// The operation to create or update a Shape Library could not be performed because the Shape Library Name creates a path (the URL path we assign when and ID
        /// is not provided) that is already used by another Shape Library.  Note that only one Shape Library can exist with a given slug at any given time.
        /// </summary>
        SlugExistsAlready,

        // 413 - Request body too large
        /// <summary>
        /// The operation could not be performed because the request body is exceeding the max allowed size.
        /// </summary>
        RequestBodyTooLarge,

        // 500 - Internal Server error
        /// <summary>
        /// An unexpected error occured within the Web API, typically as indicated by the HTTP return code 500 Internal Server Error.
        /// </summary>
        InternalError,
        ServerBusy,
        OtherError,

        // used by callers
        LibraryOwnershipViolation, WriteAccessDenied, InvalidPasswordAccessDenied, InvalidPasswordBase64Decoding,
        InvalidPasswordForRestrictedCategory, InvalidPasswordUpdatePassword, InvalidSession, InvalidSignature, SessionExpired, SessionNotFound
    }
}
