// Bare declarations of the Play Games and Google Play services types that src/GooglePlayGames and
// src/Com name but do not declare; they exist only so src/ compiles.

namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes { }
	public class PlayerStats { }
	public enum ResponseStatus { }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation { }
}

namespace GooglePlayGames.BasicApi.Events
{
	public interface IEvent { }
}

namespace GooglePlayGames.Native.PInvoke
{
	public class PlatformConfiguration { }
}

namespace GooglePlayGames.OurUtils
{
	public class Logger { }
}

namespace GooglePlayGames.Native.Cwrapper
{
	public class CommonErrorStatus { }
}

namespace Com.Google.Android.Gms.Common.Api
{
	public class Status { }
	public class PendingResult<T> { }
	public class GoogleApiClient { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public class PlayerStats { }
	public class Stats_LoadPlayerStatsResultObject { }
}
