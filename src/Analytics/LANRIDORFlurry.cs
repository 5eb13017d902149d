using System;

using UnityEngine;


using System.Collections.Generic;

using System.ComponentModel;

using System.Diagnostics;

using Analytics;


/// <summary>
/// Starts the analytics session on load and wraps event logging so other scripts can send events
/// through one component.
/// </summary>
public class LANRIDORFlurry : MonoBehaviour

{

	#region Editor Variables



	#region Flurry Settings

	[Header("Flurry Settings")]

	public AppType appType;

	

	[SerializeField]

	private string _iosFullApiKey = string.Empty;

	

	[SerializeField]

	private string _iosFreeApiKey = string.Empty;

	

	[SerializeField] 

	private string _androidGooglePlayApiKey = string.Empty;



	[SerializeField]

	private string _androidAmazonApiKey = string.Empty;

	#endregion


	#endregion


	#region Unity Hooks



	private void Awake()

	{

		var flurry = Analytics.MonoSingleton< Analytics.Flurry >.Instance;



		// Set the log level



		flurry.SetLogLevel(LogLevel.All);



		// Flurry session can be started from anywhere in your app. It is recommended that the call be placed in one of the three

		// life-cycle notifications. They are:

		//

		// 		MonoBehaviour.Awake()

		//		MonoBehaviour.Start()

		//		MonoBehaviour.OnEnable()



		if ( appType == AppType.Free )

		{

			// Free builds pair the iOS free key with the Google Play key; any other app type uses
			// the iOS full key with the Amazon key.
			flurry.StartSession( _iosFreeApiKey, _androidGooglePlayApiKey );

		}

		else

		{

			flurry.StartSession( _iosFullApiKey, _androidAmazonApiKey );



		}

	}


    public void pSetEventNameKeyVal( string name, string key, string val) {
        Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent(name, new Dictionary<string, string> {
            { key,val }
        });
    }
    public void pSetEventKeyVal(string key, string val) {
        // The key also serves as the event name.
        Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent(key, new Dictionary<string, string> {
            { key,val }
        });

    }
    public void pSetEventStr( string str ) {
        // One string serves as event name, parameter key and value.
        Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent(str, new Dictionary<string, string> {
            { str,str }
        });
    }

    public void pBeginTimedEvent( string str ) {
       Analytics.MonoSingleton<Analytics.Flurry>.Instance.BeginLogEvent( str );
       
    }

    public void pEndTimedEvent( string str ) {
        Analytics.MonoSingleton<Analytics.Flurry>.Instance.EndLogEvent( str );
    }




	private void Start()

	{



        // For debugging enable the debug log for the flurry tool. This is available for Android only.

        FlurryAndroid.SetLogEnabled( true );



        // The timed event only begins in the "game" scene; ending it needs the same name,
        // "timed-event".
        if ( Application.loadedLevelName == "game" )
        {
		    Analytics.MonoSingleton< Analytics.Flurry >.Instance.BeginLogEvent("timed-event");
        }

	}



	#endregion





	#region Private Methods




	/// <summary>
	/// Calls to this are compiled out of non-editor builds, so their arguments are not evaluated
	/// there.
	/// </summary>
	[Conditional("UNITY_EDITOR")]

	private void Assert( bool condition, string message, UnityEngine.Object context )

	{

		if ( condition == false )

		{

			UnityEngine.Debug.LogError(message,context);

		}

	}



	[Conditional("UNITY_EDITOR")]

	private void AssertNotNull( object target, string message, UnityEngine.Object context )

	{

	}



	#endregion





}



namespace Analytics

{
	/// <summary>

	/// Described in unit as a better generic singleton implementation.

	/// 

	/// @see   http://answers.unity3d.com/questions/8013/singleton-within-the-editor.html#answer-62470

	/// </summary>

	/// <typeparam name="T"> The per type singleton instance.</typeparam>

	public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour

	{

		private static T s_Instance;

		private static bool s_IsDestroyed;



		public static T Instance

		{

			get

			{

				// Once any instance has been destroyed, this returns null for the rest of the run,
				// because the flag is never reset.
				if (s_IsDestroyed)

				{

					return null;

				}



				if (s_Instance == null)

				{

					// An instance already in the scene is reused before a new one is created.
					s_Instance = FindObjectOfType(typeof(T)) as T;



					if (s_Instance == null)

					{

						// Search failed, create a new GameObject.

						var gameobject = new GameObject(typeof(T).Name);



						// Mark the new object to not get unloaded, otherwise this is the same

						// as using hide flags.

						DontDestroyOnLoad(gameobject);



						// The created object survives scene loads, so later scenes get this same
						// instance.
						s_Instance = gameobject.AddComponent(typeof(T)) as T;

					}

				}



				return s_Instance;

			}

		}



		protected virtual void OnDestroy()

		{

			if (s_Instance)

			{

				Destroy(s_Instance);

			}



			s_Instance = null;

			s_IsDestroyed = true;

		}



	}
}
