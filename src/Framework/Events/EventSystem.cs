/*
 * Static event bus. Subscribe files a callback under the compile-time T, while Dispatch looks
 * listeners up by the event's runtime type. Unsubscribe only queues a removal, which the next
 * Dispatch applies before it delivers anything. Dispatch<T>() without an argument creates a
 * singleton event of T through its parameterless constructor the first time and reuses it after
 * that.
 */
using System;
using System.Collections.Generic;

namespace com.fenvito.blackbox.Framework.Events
{
	/// <summary>
	/// Typed event bus keyed by the runtime event type; listeners are stored as objects and cast
	/// back to Action&lt;T&gt; on dispatch, or invoked as delegates when T is a base of that type.
	/// </summary>
	public static class EventSystem
	{
		private static readonly Dictionary<Type, HashSet<object>> Subscriptions = new Dictionary<Type, HashSet<object>>();
		private static readonly Dictionary<Type, IEvent> SingletonEvents = new Dictionary<Type, IEvent>();
		/// <summary>
		/// Removals queued here stay in effect only once FlushOutdatedListeners runs at the start
		/// of the next Dispatch. Until then the callback remains in its set.
		/// </summary>
		private static readonly List<SubscriptionData> OutdatedSubscriptions = new List<SubscriptionData>();

		public static IEvent AddEventSingleton( IEventSingleton e )
		{
			// An instance that a dispatch created first stays the singleton.
			IEvent singleton;
			if ( !SingletonEvents.TryGetValue( e.GetType(), out singleton ) )
				SingletonEvents.Add( e.GetType(), singleton = e );
			return singleton;
		}

		public static void Dispatch<T>() where T : IEventSingleton
		{
			var type = typeof( T );
			IEvent singleton;
			if ( !SingletonEvents.TryGetValue( type, out singleton ) )
			{
				// Activator.CreateInstance<T> needs a public parameterless constructor. The
				// instance is then stored, so every later Dispatch<T>() passes this same object.
				singleton = Activator.CreateInstance<T>();
				SingletonEvents.Add( type, singleton );
			}

			Dispatch( (T)singleton );
		}

		public static void Dispatch<T>( T e ) where T : IEvent
		{
			FlushOutdatedListeners();
			// Uses the runtime type, so Dispatch<IEvent>(x) still reaches listeners that
			// subscribed with x's concrete type.
			var type = e.GetType();
			HashSet<object> eventListeners;
			if ( Subscriptions.TryGetValue( type, out eventListeners ) )
			{
				// Iterates over a copy, so callbacks can Subscribe while a dispatch runs without
				// changing the set being enumerated.
				foreach ( var eventListener in new List<object>( eventListeners ) )
				{
					if ( eventListener == null )
						continue;
					var callback = eventListener as Action<T>;
					if ( callback != null )
						callback( e );
					else
						( (Delegate)eventListener ).DynamicInvoke( e );
				}
			}
		}

		public static void Subscribe<T>( Action<T> callback ) where T : IEvent
		{
			var type = typeof( T );
			HashSet<object> eventListeners;
			if ( !Subscriptions.TryGetValue( type, out eventListeners ) )
			{
				eventListeners = new HashSet<object>();
				Subscriptions[type] = eventListeners;
			}

			// Delegates compare by target and method, so subscribing the same method on the same
			// object twice stores it only once.
			eventListeners.Add( callback );
		}

		public static void Unsubscribe<T>( Action<T> callback ) where T : IEvent
		{
			OutdatedSubscriptions.Add( new SubscriptionData( typeof( T ), callback ) );
		}

		private static void FlushOutdatedListeners()
		{
			foreach ( var outdatedListener in OutdatedSubscriptions )
			{
				HashSet<object> eventListeners;
				if ( !Subscriptions.TryGetValue( outdatedListener.EventType, out eventListeners ) )
					continue;
				eventListeners.Remove( outdatedListener.Callback );
			}

			OutdatedSubscriptions.Clear();
		}

		#region Nested Types

		private struct SubscriptionData
		{
			public Type EventType;
			public object Callback;

			public SubscriptionData( Type eventType, object callback )
			{
				EventType = eventType;
				Callback = callback;
			}
		}

		#endregion
	}
}
