/*
 * Offers two kinds of dispatch: named events with any number of handlers, and numbered timers that
 * call their handler once after a duration. trigger calls every handler registered for a name,
 * synchronously. Timers advance only when checkTimers is called with each frame's delta time. A
 * fired timer stays registered but idle until resetTimer rearms it. Timer ids come from timerTop,
 * which only increases, so ids are never reused.
 */
using System.Collections.Generic;

namespace Dratetix {
	public class EventManager {
		public delegate void EventHandler(object sender, object args);

		protected Dictionary<EventName, HashSet<EventHandler>> handlers;
		
		protected Dictionary<int, TimerDesc> timerHandlers;
		protected int timerTop;
		
		private Dictionary<int, TimerDesc>.ValueCollection tempTimers;
		
		public EventManager()
		{
			handlers = new Dictionary<EventName, HashSet<EventHandler>>();
			timerHandlers = new Dictionary<int, TimerDesc>();
		}

		/**
		 * Registers the callback function for a specific event.
		 * @param name The name of the event.
		 * @param handler The callback function.
		 **/
		public void register(EventName name, EventHandler handler)
		{
			if (!handlers.ContainsKey(name))
			{
				handlers[name] = new HashSet<EventHandler>();
			}
			// A delegate with the same method and target is stored once, so registering it twice
			// adds one entry, and one unregister removes it.
			handlers[name].Add(handler);
		}
		
		/**
		 * Registers a timer which will display time. This is different from trigger()
		 * because trigger is static and only displays objects on events.
		 * @param duration The duration for the timer.
		 * @param hanlder The callback function.
		 * @return The id of the dynamically created timer.
		 **/
		public int register(float duration, EventHandler handler)
		{
			timerHandlers[timerTop] = new TimerDesc(timerTop, duration, handler);
			// The id is returned before the increment, so the first timer gets 0 and the next gets
			// 1.
			return timerTop++;
		}
		
		/**
		 * Unregisters the callback function for a specific event.
		 * @param name The name of the event.
		 * @param handler The callback function.
		 **/	
		public void unregister(EventName name, EventHandler handler)
		{
			if (handlers.ContainsKey(name))
			{
				handlers[name].Remove(handler);
			}
		}
		
		/**
		 * Unregisters the timer corresponding to this id.
		 * @param timerId The id of the timer.
		 **/
		public void unregister(int timerId)
		{
			if (timerHandlers.ContainsKey(timerId))
			{
				timerHandlers.Remove(timerId);
			}
		}
		
		/**
		 * These events are static and will be triggered by system.
		 * @param name The name of event.
		 **/
		public void trigger(EventName name, object sender, object args = null)
		{
			if (handlers.ContainsKey(name))
			{
				// Handlers run in the set's enumeration order, which is not guaranteed to match
				// registration order.
				foreach(EventHandler h in new List<EventHandler>(handlers[name]))
				{
					h(sender, args);
				}
			}
		}
		
		/**
		 * Processes the events every frame.
		 * @param deltaTime Time updated per frame.
		 **/
		public void checkTimers(float deltaTime)
		{
			tempTimers = timerHandlers.Values;
			foreach(TimerDesc t in new List<TimerDesc>(tempTimers))
			{
				if (t.enabled && !t.triggered)
				{
					// Paused or already fired timers gain no time. A 2-second timer fed 0.5 per
					// call fires on the fourth call.
					t.ticks += deltaTime;
					
					//trigger
					if (t.ticks >= t.duration)
					{
						// The handler receives the timer id as sender and null as args.
						t.triggered = true;
						t.handler(t.id, null);
					}
				}
			}
		}
		
		/**
		 * Resets a timer to allow retriggering.
		 * @param timerId The Identifier.
		 **/
		public void resetTimer(int timerId)
		{
			// Unknown ids are ignored here, as they are in pauseTimer and resumeTimer.
			if (timerHandlers.ContainsKey(timerId))
			{
				timerHandlers[timerId].triggered = false;
				timerHandlers[timerId].enabled = true;
				// This restarts counting from zero and also unpauses the timer.
				timerHandlers[timerId].ticks = 0f;
			}
		}
		
		/**
		 * Pauses a timer.
		 * @param timerId The identifier of a timer.
		 **/
		public void pauseTimer(int timerId)
		{
			if (timerHandlers.ContainsKey(timerId))
			{
				timerHandlers[timerId].enabled = false;
			}
		}
		
		/**
		 * Resumes a timer.
		 * @param timerId The indentifier of a timer.
		 **/
		public void resumeTimer(int timerId)
		{
			if (timerHandlers.ContainsKey(timerId))
			{
				timerHandlers[timerId].enabled = true;
			}
		}
		
		/**
		 * Returns the number of registered callback functions for specific event.
		 * @param name The name of the event.
		 * @return The number of outstanding registered functions.
		 **/
		public int getHandlerCount(EventName name)
		{
			if (handlers.ContainsKey(name))
			{
				return handlers[name].Count;
			}
			
			return 0;
		}
		
		/// <summary>
		/// TimerDesc is a class, so changes made through timerHandlers[id] update the stored timer
		/// in place.
		/// </summary>
		protected class TimerDesc
		{
			public int id;
			public float duration;
			public float ticks;
			public bool triggered;
			public bool enabled;
			public EventHandler handler;
			
			public TimerDesc(int id, float duration, EventHandler handler)
			{
				this.id = id;
				this.duration = duration;
				this.handler = handler;
				ticks = 0f;
				triggered = false;
				enabled = true;
			}
		}
	}
}
