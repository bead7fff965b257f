/*
 * Callback that receives a completed result of a type implementing Result.
 */
namespace Com.Google.Android.Gms.Common.Api {
public interface ResultCallback<R> where R : global::Com.Google.Android.Gms.Common.Api.Result/* com.google.android.gms.common.api.Result */ {
	void onResult(R arg_Result_1);
	}
}
