/*
 * Callbacks of the graph requests; each gets the final error, or null on success, with its result.
 */
using System.Collections.Generic;
using Fenrivel.Online;
using UnityEngine;

namespace Fenrivel.Facebook.Request
{
    public delegate void D_OnFinishRequestProfileInfo(FBRequestError? error, string userID, ProfileInfo profileInfo);

    public delegate void D_OnFacebookLoadProfilePicture(FBRequestError? error, string userID, Texture2D profilePicture);

    public delegate void D_OnFinishRequestScores(FBRequestError? error, List<OnlineScoreObj> scores);

    public delegate void D_OnFacebookLoadProfile(FBRequestError? error, string userID, string profileName, Texture2D profilePicture);
}
