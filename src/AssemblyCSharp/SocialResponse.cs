using System;
using com.shephertz.app42.paas.sdk.csharp;

namespace AssemblyCSharp {
	/// <summary>
	/// Relays the result of an App42 social call (linking the Facebook account) to the handlers
	/// given at construction.
	/// </summary>
	public class SocialResponse : App42CallBack {
		public delegate void SocialResponseDelegate();

		private SocialResponseDelegate onSuccess;
		private SocialResponseDelegate onException;

		public SocialResponse(SocialResponseDelegate onSuccess, SocialResponseDelegate onException) {
			this.onSuccess = onSuccess;
			this.onException = onException;
		}

		public void OnSuccess(System.Object response) {
			App42Log.Console("Social response : " + response);
			if (this.onSuccess != null) {
				this.onSuccess();
			}
		}

		public void OnException(Exception e) {
			App42Log.Console("Exception : " + e);
			if (this.onException != null) {
				this.onException();
			}
		}
	}
}
