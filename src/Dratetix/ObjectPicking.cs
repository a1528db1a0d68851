/*
 * Weighted random picker. Objects are added with weights and can be disabled and re-enabled, and
 * pick draws one enabled object with a chance proportional to its weight. initialize must run
 * first, because it creates the pool and the table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dratetix
{
	public class ObjectPicking<T>
	{
		protected struct ObjectDesc
		{
			public T obj;
			public float probability;
			public bool enabled;
			
			public void enable()
			{
				enabled = true;
			}
		};
		
		protected struct PickEntry
		{
			public T obj;
			public float lower;
			public float higher;
			
			public PickEntry(T theObj, float lowerBound, float higherBound)
			{
				obj = theObj;
				lower = lowerBound;
				higher = higherBound;
			}
		};
		
		protected Dictionary<T, ObjectDesc> pool;
		protected List<PickEntry> pickTable;
		
		protected bool initialized = false;
		
		/// <summary>
		/// ObjectDesc is a struct, so reading it from the dictionary gives a copy. The copy is
		/// edited here and written back; otherwise the change would be lost.
		/// </summary>
		private ObjectDesc tempDesc;
		
		public ObjectPicking()
		{
		}
		
		public void initialize()
		{
			pool = new Dictionary<T, ObjectDesc>();
			pickTable = new List<PickEntry>();
			initialized = true;
		}
		
		public void reset()
		{
			pool.Clear();
			pickTable.Clear();
		}
		
		public void addObj(T obj, float probability)
		{
			ObjectDesc desc = new ObjectDesc();
			
			desc.obj = obj;
			desc.probability = probability;
			desc.enabled = true;
			
			// Dictionary.Add throws on a duplicate key, so each object may be added only once.
			pool.Add(obj, desc);
		}
		
		public void setProbability(T obj, float probability)
		{
			// fail silently
			if(pool.ContainsKey(obj))
			{
				tempDesc = pool[obj];
				tempDesc.probability = probability;
				pool[obj] = tempDesc;
			}
		}
		
		public void disableObject(T obj)
		{
			if(pool.ContainsKey(obj))
			{
				tempDesc = pool[obj];
				tempDesc.enabled = false;
				pool[obj] = tempDesc;
			}
		}
		
		public void reactivate()
		{
			List<T> keys = new List<T>(pool.Keys);
			
			foreach(T key in keys)
			{
				tempDesc = pool[key];
				if(!tempDesc.enabled)
				{
					tempDesc.enable();
					pool[key] = tempDesc;
				}
			}
		}
		
		public T pick()
		{
			int enabled = 0;
			float totalWeight = 0f;
			
			foreach(ObjectDesc desc in pool.Values)
			{
				if(desc.enabled)
				{
					enabled++;
					totalWeight += desc.probability;
				}
			}
			
			if(enabled > 0)
			{
				float lower = 0f;
				
				pickTable.Clear();
				
				foreach(ObjectDesc desc in pool.Values)
				{
					if(desc.enabled)
					{
						// Weights are normalized into consecutive ranges: weights 1 and 3 give [0,
						// 0.25) and [0.25, 1.0).
						pickTable.Add(new PickEntry(desc.obj, lower, lower + (desc.probability / totalWeight)));
						lower += desc.probability / totalWeight;
					}
				}
				
				// lower now holds the sum of all ranges, about 1. Random.Range can return that
				// value, so the entry whose upper bound equals it also accepts it.
				float dice = UnityEngine.Random.Range(0f, lower);
				
				foreach(PickEntry entry in pickTable)
				{
					if(dice >= entry.lower && (dice < entry.higher || entry.higher == lower))
					{
						return entry.obj; 
					}
				}
			}
			
			// Reached when no object is enabled; the caller then gets the type's default value.
			return default(T);
		}
	}
}
