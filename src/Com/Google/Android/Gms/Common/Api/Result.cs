/*
 * Any result type exposes its outcome Status through getStatus.
 */
namespace Com.Google.Android.Gms.Common.Api {
public interface Result {
	global::Com.Google.Android.Gms.Common.Api.Status getStatus();
	}
}
