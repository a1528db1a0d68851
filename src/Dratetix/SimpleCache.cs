/*
 * Object pool. A supplied allocator creates ICachable objects, which are kept in a master list for
 * reset and in a queue of objects ready to hand out. fetch takes from the queue and grows the pool
 * by expandStep when the queue runs dry. pushBack resets an object and returns it to the queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dratetix
{
	public class SimpleCache : IObjectCache
	{
		public delegate ICachable Allocator();
		
		public Allocator allocator;
		
		protected List<ICachable> cache;
		protected Queue<ICachable> fetchQueue;
		protected bool initialized = false;
		
		protected int expandStep = 5;
		
		public SimpleCache(Allocator allocator, int step)
		{
			this.allocator = allocator;
			
			// A step of zero or less falls back to 5.
			if(step > 0)
			{
				expandStep = step;
			}
			else
			{
				expandStep = 5;
			}

		}

		public void setAllocator(Allocator allocator)
		{
			this.allocator = allocator;
		}
		
		public void initialize(int capacity)
		{
			cache = new List<ICachable>(capacity);
			fetchQueue = new Queue<ICachable>(capacity);
			
			if(allocator != null)
			{
				for(int i = 0 ; i < capacity ; i++)
				{
					ICachable obj = allocator();
					
					obj.reset();
					cache.Add(obj);
					fetchQueue.Enqueue(obj);
				}
			}
		}
		
		public void expand(int amount)
		{
			if(amount > 0)
			{
				// A positive amount also becomes the new step for later automatic growth.
				expandStep = amount;
			}
			
			for(int i = 0 ; i < expandStep ; i++)
			{
				ICachable obj = allocator();
				
				obj.reset();
				cache.Add(obj);
				fetchQueue.Enqueue(obj);
			}
		}
		
		public ICachable fetch()
		{
			if(fetchQueue.Count <= 0)
			{
				expand(0);
			}
			
			return fetchQueue.Dequeue();
		}
		
		public void pushBack(ICachable obj)
		{
			obj.reset();
			fetchQueue.Enqueue(obj);
		}
		
		public void reset()
		{
			foreach(ICachable obj in cache)
			{
				// Only objects reporting IsActive are reset and queued again.
				if(obj.IsActive)
				{
					obj.reset();
					fetchQueue.Enqueue(obj);
				}
			}
		}
	}
}
