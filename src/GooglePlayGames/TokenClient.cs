/*
 * Supplies an email, either directly or through a status callback, an access token, and an id
 * token for a server client id, and stores a rationale.
 */
using System;

namespace GooglePlayGames
{
    internal interface TokenClient
    {
        string GetEmail();
        void GetEmail(Action<GooglePlayGames.BasicApi.CommonStatusCodes, string> callback);
        string GetAccessToken();
        void GetIdToken(string serverClientId, Action<string> idTokenCallback);  
        void SetRationale(string rationale);
	}
}
