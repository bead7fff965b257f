/*
 * Builds the PlatformConfiguration and a TokenClient for a player id and reset flag, and fetches
 * PlayerStats from a native client pointer into a status callback.
 */
using System;

using GooglePlayGames.Native.PInvoke;
using GooglePlayGames.BasicApi;

using C = GooglePlayGames.OurUtils.Logger;
using CB = GooglePlayGames.Native.Cwrapper.CommonErrorStatus;

namespace GooglePlayGames
{
	internal interface IClientImpl
	{
        PlatformConfiguration CreatePlatformConfiguration();
        TokenClient CreateTokenClient(string playerId, bool reset);
	    void GetPlayerStats(System.IntPtr apiClientPtr, System.Action<GooglePlayGames.BasicApi.CommonStatusCodes, GooglePlayGames.BasicApi.PlayerStats> callback);
	}
}
