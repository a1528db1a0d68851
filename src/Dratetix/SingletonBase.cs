using UnityEngine;

namespace Dratetix
{
	/// <summary>
	/// A generic singleton class for Unity MonoBehavior. It is usable for component
	/// objects.
	/// </summary>
	public abstract class SingletonBase<T> : MonoBehaviour 
		    where T : MonoBehaviour
	{
		protected static T instance;
		
		public static T Instance
		{
			get
			{
				if(instance == null)
				{
					instance = (T)FindObjectOfType(typeof(T));
					
					if(instance == null)
					{
						instance = new GameObject().AddComponent<T>();
						instance.gameObject.name = instance.GetType().Name;
					}
				}
				
				return instance;
			}
		}
	}
}
