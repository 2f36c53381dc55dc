/*
 * Builds ready-to-start request objects, with one factory method per kind of call. Each method
 * creates a fresh FBAutomateRequestHandle and passes it to the request's constructor. The
 * constructor hooks its own success and error handlers onto that handle. The caller's callback is
 * then set through an object initializer. Nothing is sent here: the caller must still call
 * StartRequest on the returned object. The combined picture-and-name builders create two
 * independent sub-requests, each with its own handle, and hand both to one
 * FBRequestProfilePictureAndName.
 */
namespace Fenrivel.Facebook.Request
{
    // The factory we can build Facebook Request package.
    public static class FBRequestFactory
    {
        #region Static method

        /// <summary>
        /// Builds the FB request update score. You can update player score to Facebook server.
        /// </summary>
        /// <returns>The refurn update score request class.</returns>
        /// <param name="facebookManager">Facebook manager.</param>
        /// <param name="score">Score.</param>
        /// <param name="callback">Callback.</param>
        public static FBRequestUpdateScore BuildFBRequestUpdateScore(FacebookManager facebookManager, int score, System.Action<FBRequestError?> callback)
        {
            // Each request gets a new handle because the profile request constructors overwrite
            // the handle's success and error callbacks. A shared handle would deliver every result
            // to the last request built on it.
            FBAutomateRequestHandle requestHandle = new FBAutomateRequestHandle();

            // This constructor takes the score first and the manager last, unlike the other
            // request types.
            return new FBRequestUpdateScore(score, requestHandle, facebookManager)
            {
                me_onUpdateScoreCallback = callback,
            };
        }

        /// <summary>
        /// Builds the FB request profile info. You can get player profile info, ex: first name, last name, user id, email.
        /// </summary>
        /// <returns>The FB request profile info.</returns>
        /// <param name="facebookManager">Facebook manager.</param>
        /// <param name="callback">Callback.</param>
        public static FBRequestProfileInfo BuildeFBRequestProfileInfo(FacebookManager facebookManager, string userID, D_OnFinishRequestProfileInfo callback)
        {
            FBAutomateRequestHandle requestHandle = new FBAutomateRequestHandle();
            // The callback is set after construction and is read only when a result or the final
            // error arrives, so it can also be replaced before StartRequest.
            return new FBRequestProfileInfo(facebookManager, userID, requestHandle)
            {
                md_onFinishRequestProfileInfo = callback,
            };
        }

        /// <summary>
        /// Builds the FB request profile picture.
        /// </summary>
        /// <returns>The FB request profile picture.</returns>
        /// <param name="facebookManager">Facebook manager.</param>
        /// <param name="restrictWidth">Restrict width.</param>
        /// <param name="restrictHeight">Restrict height.</param>
        /// <param name="fb_userID">Fb user I.</param>
        /// <param name="pictureSize">Picture size.</param>
        /// <param name="callback">Callback.</param>
        public static FBRequestProfilePicture BuildFBRequestProfilePicture(FacebookManager facebookManager, int restrictWidth, int restrictHeight, EFBPictureSize pictureSize, string fb_userID, D_OnFacebookLoadProfilePicture callback)
        {
            FBAutomateRequestHandle requestHandle = new FBAutomateRequestHandle();

            // Arguments go in the constructor's order, with pictureSize placed ahead of the user
            // ID.
            return new FBRequestProfilePicture(facebookManager, requestHandle, restrictWidth, restrictHeight, pictureSize, fb_userID)
            {
                me_callbackOnLoadProfilePicture = callback,
            };
        }

        /// <summary>
        /// Builds the FB request profile picture with none "pictureSize" argument. 
        /// </summary>
        /// <returns>The FB request profile picture.</returns>
        /// <param name="facebookManager">Facebook manager.</param>
        /// <param name="restrictWidth">Restrict width.</param>
        /// <param name="restrictHeight">Restrict height.</param>
        /// <param name="fb_userID">Fb user I.</param>
        /// <param name="callback">Callback.</param>
        public static FBRequestProfilePicture BuildFBRequestProfilePicture(FacebookManager facebookManager, int restrictWidth, int restrictHeight, string fb_userID, D_OnFacebookLoadProfilePicture callback)
        {
            FBAutomateRequestHandle requestHandle = new FBAutomateRequestHandle();
            // Leaving out pictureSize makes the constructor use EFBPictureSize.NONE.
            return new FBRequestProfilePicture(facebookManager, requestHandle, restrictWidth, restrictHeight, fb_userID)
            {
                me_callbackOnLoadProfilePicture = callback,
            };
        }

        /// <summary>
        /// Builds the FB request profile picture with none restrict picture size. 
        /// </summary>
        /// <returns>The FB request profile picture.</returns>
        /// <param name="facebookManager">Facebook manager.</param>
        /// <param name="fb_userID">Fb user I.</param>
        /// <param name="callback">Callback.</param>
        public static FBRequestProfilePicture BuildFBRequestProfilePicture(FacebookManager facebookManager, string fb_userID, D_OnFacebookLoadProfilePicture callback)
        {
            FBAutomateRequestHandle requestHandle = new FBAutomateRequestHandle();
            // Without size arguments, the constructor falls back to a 100 by 100 restriction and
            // EFBPictureSize.NONE.
            return new FBRequestProfilePicture(facebookManager, requestHandle, fb_userID)
            {
                me_callbackOnLoadProfilePicture = callback,
            };
        }

        /// <summary>
        /// Builds the FB request get playing friends scores.
        /// </summary>
        /// <returns>The FB request get playing friends scores.</returns>
        /// <param name="facebookManager">Facebook manager.</param>
        /// <param name="callback">Callback.</param>
        public static FBRequestScores BuildFBRequestScores(FacebookManager facebookManager, D_OnFinishRequestScores callback)
        {
            FBAutomateRequestHandle requestHandle = new FBAutomateRequestHandle();
            return new FBRequestScores(facebookManager, requestHandle)
            {
                md_onFinishRequestScores = callback,
            };
        }

        /// <summary>
        /// Combine <see cref="FBRequestProfilePicture"/> and <see cref="FBRequestProfileInfo"/> into single function.
        /// It will return profile picture and the first name and last name from Facebook.
        /// </summary>
        public static FBRequestProfilePictureAndName BuildFBRequestProfilePictureAndName(FacebookManager facebookManager, string fb_userID, D_OnFacebookLoadProfile callback)
        {
            // Two handles are needed, since each sub-request registers its own handlers on the
            // handle it receives.
            FBAutomateRequestHandle requestHandlePicture = new FBAutomateRequestHandle();
            FBAutomateRequestHandle requestHandleInfo = new FBAutomateRequestHandle();

            // No callbacks are set on the sub-requests here; only the combined request is given
            // md_OnFacebookLoadProfile.
            FBRequestProfileInfo requestInfo = new FBRequestProfileInfo(facebookManager, fb_userID, requestHandleInfo);
            // Uses the default 100 by 100 restriction and EFBPictureSize.NONE.
            FBRequestProfilePicture requestPicture = new FBRequestProfilePicture(facebookManager, requestHandlePicture, fb_userID);

            return new FBRequestProfilePictureAndName(facebookManager, requestInfo, requestPicture)
            {
                md_OnFacebookLoadProfile = callback,
            };
        }

        /// <summary>
        /// Combine <see cref="FBRequestProfilePicture"/> and <see cref="FBRequestProfileInfo"/> into single function.
        /// It will return profile picture and the first name and last name from Facebook.
        /// </summary>
        public static FBRequestProfilePictureAndName BuildFBRequestProfilePictureAndName(FacebookManager facebookManager, EFBPictureSize pictureSize, int restrictWidth, int restrictHeight, string fb_userID, D_OnFacebookLoadProfile callback)
        {
            FBAutomateRequestHandle requestHandlePicture = new FBAutomateRequestHandle();
            FBAutomateRequestHandle requestHandleInfo = new FBAutomateRequestHandle();

            FBRequestProfileInfo requestInfo = new FBRequestProfileInfo(facebookManager, fb_userID, requestHandleInfo);
            // In this builder's parameters pictureSize comes before width and height, but the
            // picture constructor expects it after them, so the arguments are reordered here.
            FBRequestProfilePicture requestPicture = new FBRequestProfilePicture(facebookManager, requestHandlePicture,restrictWidth, restrictHeight, pictureSize, fb_userID);

            return new FBRequestProfilePictureAndName(facebookManager, requestInfo, requestPicture)
            {
                md_OnFacebookLoadProfile = callback,
            };
        }

        #endregion
    }
}
