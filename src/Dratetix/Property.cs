/*
 * A named game property that holds either an integer or a boolean, depending on which constructor
 * is used. Its value can be set, compared against a reference with satisfies, expressed as
 * progress with percent, and reset to its starting value. Accumulative properties are also saved
 * to and loaded from PlayerPrefs under the name's string, with booleans stored as 1 or 0.
 */
using System;
using UnityEngine;

namespace Dratetix
{
	public class Property : IProperty
	{
		protected enum PropertyType
		{
			Float, Integer, Boolean
		}
		
		protected PropertyName name;
		
		protected int intValue;
		protected bool boolValue;
		
		protected int initInteger;
		protected bool initBool;
		
		protected PropertyType type;
		
		protected bool accumulative;
		
		/// <summary>
		/// Set only by setDirty; update does not mark it. Callers must call setDirty for
		/// writeDirtyLocal to save a change.
		/// </summary>
		protected bool dirty;
		
		public Property(PropertyName name, int intValue, bool isAccumulative)
		{
			this.name = name;
			this.type = PropertyType.Integer;
			this.accumulative = isAccumulative;
			
			this.dirty = false;
			
			this.intValue = intValue;
			this.boolValue = false;
			this.initInteger = intValue;
		}
		
		public Property(PropertyName name, bool boolValue, bool isAccumulative)
		{
			this.name = name;
			this.type = PropertyType.Boolean;
			this.accumulative = isAccumulative;

			this.dirty = false;
						
			this.intValue = 0;
			this.boolValue = boolValue;
			this.initBool = boolValue;
		}
		
		public void update(int value, bool isIncrement)
		{
			if(isIncrement)
			{
				intValue += value;
			}
			else
			{
				intValue = value;
			}
		}
		
		public void update(bool value)
		{
			boolValue = value;
		}
		
		/// <summary>
		/// Restores the constructor value in memory only; PlayerPrefs stay unchanged until the next
		/// write.
		/// </summary>
		public void reset()
		{
			if(type == PropertyType.Integer)
			{
				intValue = initInteger;
			}
			else
			{
				boolValue = initBool;
			}
		}
		
		public void setDirty()
		{
			dirty = true;
		}
		
		public float percent(int intTarget, bool boolTarget)
		{
			if(type == PropertyType.Integer)
			{
				// Progress toward an integer target: value 3 and target 10 give 0.3. There is no
				// upper clamp, so 15 gives 1.5.
				return (float)intValue / intTarget;
			}
			else // boolean
			{
				return boolValue == boolTarget ? 1f : 0f;
			}
		}
		
		public bool satisfies(RelationType rel, int refInteger, bool refBool)
		{
			if(type == PropertyType.Integer)
			{
				switch(rel)
				{
				case RelationType.LessThan:
					return intValue < refInteger;
				case RelationType.LessEqual:
					return intValue <= refInteger;
				case RelationType.GreaterThan:
					return intValue > refInteger;
				case RelationType.GreaterEqual:
					return intValue >= refInteger;
				case RelationType.Equal:
					return intValue == refInteger;
				case RelationType.NotEqual:
					return intValue != refInteger;
				}
			}
			else if(type == PropertyType.Boolean)
			{
				// Booleans support only Equal and NotEqual; every other relation falls through to
				// false.
				if(rel == RelationType.Equal)
				{
					return boolValue == refBool;
				}
				else if(rel == RelationType.NotEqual)
				{
					return boolValue != refBool;
				}
			}
			
			return false;
		}

		public void readLocal()
		{
			if(accumulative)
			{
				if(type == PropertyType.Integer)
				{
					// An absent key leaves the in-memory value unchanged, so the constructor value
					// stands on first run.
					if(PlayerPrefs.HasKey(name.ToString()))
					{
						intValue = PlayerPrefs.GetInt(name.ToString());
					}
				}
				else if(type == PropertyType.Boolean)
				{
					if(PlayerPrefs.HasKey(name.ToString()))
					{
						boolValue = (PlayerPrefs.GetInt(name.ToString()) == 1);
					}
				}
			}
		}
		
		public void writeLocal()
		{
			if(accumulative)
			{
				if(type == PropertyType.Integer)
				{
					PlayerPrefs.SetInt(name.ToString(), intValue);
				}
				else if(type == PropertyType.Boolean)
				{
					PlayerPrefs.SetInt(name.ToString(), boolValue ? 1 : 0);
				}
			}
		}
		
		public void writeDirtyLocal()
		{
			if(accumulative && dirty)
			{
				if(type == PropertyType.Integer)
				{
					PlayerPrefs.SetInt(name.ToString(), intValue);
				}
				else if(type == PropertyType.Boolean)
				{
					PlayerPrefs.SetInt(name.ToString(), boolValue ? 1 : 0);
				}
				
				// Cleared only after a write, so a non-accumulative property stays dirty.
				dirty = false;
			}
		}

		public PropertyName Name 
		{
			get 
			{
				return name;
			}
		}
	}
}
