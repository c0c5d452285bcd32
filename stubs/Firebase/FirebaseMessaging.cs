// Stand-in for the Firebase Unity SDK's Cloud Messaging (Firebase.Messaging): plain; there is no push service.
// The device's registration token is made once per run and handed to each TokenReceived handler as it is
// subscribed; Subscribe to a topic is logged.
using System;
using UnityEngine;

namespace Firebase.Messaging
{
	public class TokenReceivedEventArgs : EventArgs
	{
		public string Token { get; private set; }

		internal TokenReceivedEventArgs(string token) { Token = token; }
	}

	public static class FirebaseMessaging
	{
		static readonly string token = Guid.NewGuid().ToString("N");
		// The token never changes during a run, so a handler is called once, when it subscribes.
		public static event EventHandler<TokenReceivedEventArgs> TokenReceived
		{
			add { if (value != null) value(null, new TokenReceivedEventArgs(token)); }
			remove { }
		}

		public static void Subscribe(string topic)
		{
			Debug.Log("[Messaging] subscribed to topic " + topic);
		}
	}
}
