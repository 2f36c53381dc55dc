/*
 * Checks FBRequestError's two static helpers. One turns a response payload of any shape into an
 * error record; the other maps a numeric code to its error family. Both tests reset the engine
 * host first.
 */
using System.Collections.Generic;
using Fenrivel.Facebook;
using UnityEngine;
using Xunit;

public class FBRequestErrorTests
{
    [Fact]
    public void JsonToFBRequestErrorReadsEachPayloadShape()
    {
        EngineHost.Reset();
        FBRequestError error = FBRequestError.JsonToFBRequestError(new Dictionary<string, object> { { "message", "Bad token" }, { "type", "OAuthException" }, { "code", 190 } });
        Assert.Equal(("Bad token", "OAuthException", 190, EFBRequestErrorType.OAuthException), (error.m_message, error.m_typeDescription, error.m_code, error.m_type));
        // A plain string payload becomes the message itself, with code -1001 and the "call
        // succeeded but returned error" kind.
        error = FBRequestError.JsonToFBRequestError("no data");
        Assert.Equal(("no data", -1001, EFBRequestErrorType.APICallSuccessButReturnError), (error.m_message, error.m_code, error.m_type));
        // Null gives a null message, int.MinValue as the code and the Unknown type.
        error = FBRequestError.JsonToFBRequestError(null);
        Assert.Equal((null, int.MinValue, EFBRequestErrorType.Unknown), (error.m_message, error.m_code, error.m_type));
        // A dictionary that has a message but no type or code is not read field by field; its
        // message becomes "Unknown Error".
        error = FBRequestError.JsonToFBRequestError(new Dictionary<string, object> { { "message", "x" } });
        Assert.Equal(("Unknown Error", EFBRequestErrorType.Unknown), (error.m_message, error.m_type));
        // Any other object, here a list, gives the same Unknown record with int.MinValue.
        error = FBRequestError.JsonToFBRequestError(new List<object> { 190 });
        Assert.Equal(("Unknown Error", int.MinValue, EFBRequestErrorType.Unknown), (error.m_message, error.m_code, error.m_type));
    }

    [Fact]
    public void GetFBRequestErrorTypeSortsEachCodeFamily()
    {
        EngineHost.Reset();
        // Boundary codes pin the ranges: 200 and 299 both fall in the permission-error family,
        // while 199 and 300 do not; 0 is Unknown.
        var expected = new Dictionary<int, EFBRequestErrorType> {
            { 190, EFBRequestErrorType.OAuthException }, { 102, EFBRequestErrorType.APISession }, { 1, EFBRequestErrorType.APIUnknown },
            { 2, EFBRequestErrorType.APIService }, { 4, EFBRequestErrorType.APITooManyCalls }, { 17, EFBRequestErrorType.APIUserTooManyCalls },
            { 10, EFBRequestErrorType.APIPermissionDenied }, { 200, EFBRequestErrorType.APIPermissionError }, { 299, EFBRequestErrorType.APIPermissionError },
            { -1001, EFBRequestErrorType.APICallSuccessButReturnError }, { -1000, EFBRequestErrorType.HttpError },
            { 300, EFBRequestErrorType.Unknown }, { 199, EFBRequestErrorType.Unknown }, { 0, EFBRequestErrorType.Unknown } };
        // Pairing the key with each side makes a failing assert show which code mismatched.
        foreach (var pair in expected)
            Assert.Equal((pair.Key, pair.Value), (pair.Key, FBRequestError.GetFBRequestErrorType(pair.Key)));
    }
}
