/*
 * Loads achievement and property definitions from an XML text resource, keeps their progress in
 * PlayerPrefs, and merges in progress reported by a game service. initialize must run before the
 * other methods, because it builds the achievements list, the properties map and registry.
 * registry maps each property to the achievements whose prerequisites read it, and it is filled
 * while prerequisites are parsed. When a property changes, update re-checks only those
 * achievements and then flushes dirty properties. An unlock fires AchievementUnlocked, and
 * activate handles it by activating the dependant achievement.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dratetix {
	/**Singleton class that hosts all the properties and achievements in this game.**/
	public class AchievementStore : PersistentSingleton<AchievementStore>, ISyncable
	{
		public GUIText errorMsg;
		
		protected List<Achievement> achievements;
		protected Dictionary<PropertyName, IProperty> properties;
		protected Dictionary<PropertyName, HashSet<Achievement>> registry;
		
		protected int achievementNum;
		private Achievement newAch;
		private Stack<int> parentIds;
		
		private bool initialized;
		
		public AchievementStore(){}
		
		/**
		 * Read the local property map
		 **/
		public void readLocal()
		{
			int intVal;
			int actVal;
			string key;
			string act_key;
			string percent_key;
			
			// Properties load their own stored values. Achievements use three keys built from the
			// name: "Runner" reads Runner_unlocked, Runner_activated and Runner_percent.
			foreach(IProperty prop in properties.Values)
			{
				prop.readLocal();
			}
			
			foreach(Achievement achievement in achievements)
			{
				key = achievement.name + "_unlocked";
				act_key = achievement.name + "_activated";
				percent_key = achievement.name + "_percent";
				
				if (PlayerPrefs.HasKey(key))
				{
					intVal = PlayerPrefs.GetInt(key);
					achievement.Unlocked = ((intVal == 1) ? true : false);
				}
				if (PlayerPrefs.HasKey(act_key))
				{
					actVal = PlayerPrefs.GetInt(act_key);
					achievement.Activated = ((actVal == 1) ? true : false);
				}
				
				// A missing unlocked or activated key keeps the in-memory flag, but a missing
				// percent key resets percent to 0.
				if (PlayerPrefs.HasKey(percent_key))
				{
					achievement.percent = PlayerPrefs.GetFloat(percent_key);
				}
				else
				{
					achievement.percent = 0f;
				}
			}
		}
		
		/**
		 * Write the local property map
		 **/
		public void writeLocal()
		{
			foreach(IProperty prop in properties.Values)
			{
				prop.writeLocal();
			}
			
			foreach(Achievement achievement in achievements)
			{
				PlayerPrefs.SetInt(achievement.name + "_unlocked",
								   achievement.Unlocked ? 1 : 0);
				PlayerPrefs.SetInt(achievement.name + "_activated",
								   achievement.Activated ? 1 : 0);
				PlayerPrefs.SetFloat(achievement.name + "_percent",
								 achievement.percent);
			}
		}
		
		/** Write a single achievement to the local device. **/
		public void writeLocal(int idx)
		{
			// An out-of-range index is ignored without error.
			if (idx < 0 || idx >= achievements.Count) return;
			
			Achievement achievement = achievements[idx];
			PlayerPrefs.SetInt(achievement.name + "_unlocked",
								   achievement.Unlocked ? 1 : 0);
			PlayerPrefs.SetInt(achievement.name + "_activated",
							   achievement.Activated ? 1 : 0);
			PlayerPrefs.SetFloat(achievement.name + "_percent",
							 achievement.percent);
		}
		
		public void writeLocal(PropertyName name)
		{
			if (properties.ContainsKey(name))
			{
				properties[name].writeLocal();
			}
		}
		
		/** Load the XML description of achievements **/
		public void initialize(string path)
		{
			// Repeat calls do nothing, so the XML is parsed once for each store.
			if (!initialized)
			{
				parentIds = new Stack<int>();
				
				achievements = new List<Achievement>();
				properties = new Dictionary<PropertyName, IProperty>();
				registry = new Dictionary<PropertyName, HashSet<Achievement>>();
				
				TextAsset text = Resources.Load(path, typeof(TextAsset)) as TextAsset;
				
				// The root must be achievement_store. Its first child holds the property nodes and
				// its second holds the top-level achievement nodes. Properties are read first
				// because prerequisites look them up.
				XNode achievementMap = XmlParser.parse(text.text, "achievement_store");
				//parse properties: children[0]
				readProperties(achievementMap.children[0]);
				
				//parse achievements: children[1]
				foreach(XNode ach in achievementMap.children[1].children)
				{
					readAchievements(ach);
				}
				
				// The text asset is released once parsing is done.
				Resources.UnloadAsset(text);
				
				//debug
				errorMsg = gameObject.AddComponent<GUIText>();
				errorMsg.color = Color.black;
				errorMsg.transform.position = new Vector3(.05f, .85f, 0f);
				errorMsg.fontSize = 25;
				
				initialized = true;
			}
		}
		
		/** Read properties into a map **/
		private void readProperties(XNode root)
		{			
			PropertyName name;
			
			string type;
			
			foreach(XNode prop in root.children)
			{
				// Each property node is positional: name, type, initial value, then a flag passed
				// to Property. Any type other than Integer is parsed as a bool. An unknown enum
				// name or a malformed value throws.
				name = (PropertyName)System.Enum.Parse(typeof(PropertyName),
					prop.children[0].content);
				type = prop.children[1].content;
				
				if (type == "Integer")
				{
					properties[name] = new Property(name,
						int.Parse(prop.children[2].content),
						bool.Parse(prop.children[3].content));
				}
				else
				{
					properties[name] = new Property(name,
						bool.Parse(prop.children[2].content),
						bool.Parse(prop.children[3].content));
				}
			}
		}
		
		/** Read achievements **/
		private void readAchievements(XNode ach)
		{
			// Children are positional: 0 is the name, 2 the service id, 3 the type, 4 the
			// accumulative flag and 5 the prerequisites. An optional child 6 holds a nested
			// achievement that depends on this one. Child 1 is not read.
			string name = ach.children[0].content;
		
			string service_id = ach.children[2].content;
			AchievementType type = (AchievementType)System.Enum.Parse(
					typeof(AchievementType), ach.children[3].content);
			
			// Ids come from achievementNum in parse order, so each id equals the achievement's
			// index in achievements. writeLocal(int), loadAchievements and activate all rely on
			// that.
			newAch = new Achievement(achievementNum, name, service_id, type);
			achievementNum++;
			achievements.Add(newAch);
			
			//whether this achievement is cummulative (thus require delta)
			newAch.isAccumulative = (ach.children[4].content == "1");
			
			readPrerequisites(ach.children[5], newAch);
			
			// parentIds holds the chain of enclosing achievements. A nested one becomes its
			// parent's dependant and starts hidden. For example, A containing B containing C gives
			// ids 0, 1 and 2, with A pointing to B and B to C, and with B and C deactivated.
			if (parentIds.Count > 0)
			{
				achievements[parentIds.Peek()].addDependant(newAch.Id);
				newAch.Activated = false;
			}
			
			// The id is pushed before recursing and popped after, so the stack returns to its
			// earlier depth when this call ends.
			parentIds.Push(newAch.Id);
			if (ach.children.Count >= 7)
			{
				readAchievements(ach.children[6]);
			}
			parentIds.Pop();
		}
		
		/**This method parses all the necessary conditions for an achievement.**/
		private void readPrerequisites(XNode root, Achievement ach)
		{
			PropertyName name;
			RelationType rel;
			string desc;
			string type;
			Prerequisite prereq;
			
			// Prerequisite nodes are positional: property name, description, relation, type,
			// target value. properties[name] throws if that property was not declared in the
			// properties section.
			foreach(XNode prereqNode in root.children)
			{
				name = (PropertyName)System.Enum.Parse(typeof(PropertyName),
					prereqNode.children[0].content);
				desc = prereqNode.children[1].content;
				rel = (RelationType)System.Enum.Parse(
					typeof(RelationType), prereqNode.children[2].content);
				type = prereqNode.children[3].content;
				
				if (type == "Integer")
				{
					prereq = new Prerequisite(properties[name],
						desc, rel, int.Parse(prereqNode.children[4].content));
				}
				else
				{
					prereq = new Prerequisite(properties[name],
						desc, rel, bool.Parse(prereqNode.children[4].content));
				}
				
				// addPrerequisite also adds this achievement to registry under the property's
				// name.
				ach.addPrerequisite(prereq, this);
			}
		}
		
		public void registerEvents()
		{
			// Each game scene has its own event manager, which keeps activate once however often
			// it is registered.
			MainLogic.Events.register(EventName.AchievementUnlocked, activate);
		}

		/**
		 * Loads all the achievements from the service control.
		 **/
		public void registerAchievementIds(IGameServiceControl service)
		{
			// This does nothing before initialize has run.
			if (initialized)
			{
				foreach(Achievement ach in achievements)
				{
					service.addAchievement(ach.service_id);
				}
			}
		}
		
		/**
		 * Retrives all the achievements that are synchronized to the service.
		 **/
		public void loadAchievements(IGameServiceControl service)
		{
			float percent = 0f;
			bool isOld = false;
			foreach(Achievement achievement in achievements)
			{
				percent = service.getAchievementPercent(achievement.service_id);
				// Remote progress can only raise the local percent, never lower it.
				if (percent > achievement.percent)
					achievement.percent = percent;
				
				isOld = achievement.Unlocked;
				
				// The cast truncates, so only a reported value of 1 or more counts as unlocked;
				// 0.99 becomes 0.
				if ((int)percent == 1)
				{
					// isOld was read before this point, so RemoteAchievementUnlocked fires only
					// for achievements that were not already unlocked locally. TitleControl.Events
					// is used when it is present, with MainLogic.Events as the fallback.
					achievement.Activated = true;
					achievement.Unlocked = true;
					// Unlocking also reveals the dependant; -1 means there is none.
					if (achievement.DependantId >= 0)
					{
						achievements[achievement.DependantId].Activated = true;
					}
					
					//trigger remote unlocking
					if (!isOld && achievement.Unlocked)
					{
						//BadgesDialog signals this event to notify AchievementCanvas
						if (TitleControl.Events != null)
							TitleControl.Events.trigger(EventName.RemoteAchievementUnlocked,
								this, achievement);
						else if (MainLogic.Events != null)
							MainLogic.Events.trigger(EventName.RemoteAchievementUnlocked,
								this, achievement);
					}
				}
				// Every achievement is written back, whether it changed or not.
				writeLocal(achievement.Id);
			}
		}
		
		/**
		 * This function updates a property of type int.
		 **/
		public void update(PropertyName name, int intValue, bool isIncrement = false)
		{
			// For a newly unlocked achievement, check marks its prerequisite properties dirty.
			// writeDirtyLocal is then called on every property.
			bool dirty = false;
			if (properties.ContainsKey(name))
			{
				properties[name].update(intValue, isIncrement);
				
				if (registry.ContainsKey(name) && registry[name].Count > 0)
				{
					foreach(Achievement achievement in registry[name])
					{
						// check is called on the left of || so that it still runs for later
						// achievements once dirty is true.
						dirty = achievement.check() || dirty;
					}
				}
				
				if (dirty)
				{
					foreach(Property p in properties.Values)
					{
						p.writeDirtyLocal();
					}
				}
			}
		}
		
		/**
		 * This function updates a property of type bool.
		 **/
		public void update(PropertyName name, bool boolValue)
		{
			// This follows the same flow as the int overload, for bool properties.
			bool dirty = false;
			if (properties.ContainsKey(name))
			{
				properties[name].update(boolValue);
				
				if (registry.ContainsKey(name) && registry[name].Count > 0)
				{
					foreach(Achievement achievement in registry[name])
					{
						dirty = achievement.check() || dirty;
					}
				}
				if (dirty)
				{
					foreach(Property p in properties.Values)
					{
						p.writeDirtyLocal();
					}
				}
			}
		}
		
		/**
		 * This function is called to reset for each game.
		 **/
		public void reset()
		{
			// Only properties are reset; the unlock and activation state of achievements carries
			// over between games.
			foreach(IProperty prop in properties.Values)
			{
				prop.reset();
			}
		}
		
		/**
		 * This function is called to register that a certain achievement
		 * depends on the given property.
		 **/
		public void register(PropertyName name, Achievement achievement)
		{
			// The HashSet stores an achievement object only once per property, even if it is
			// registered again.
			if (!registry.ContainsKey(name))
			{
				registry[name] = new HashSet<Achievement>();
			}
			registry[name].Add(achievement);
		}
		
		/** Activate the next node. **/
		protected void activate(object sender, object args)
		{
			// The sender must be an Achievement, which is what check passes when it triggers
			// AchievementUnlocked.
			Achievement achievement = (Achievement)sender;
			if (achievement.DependantId >= 0)
			{
				achievements[achievement.DependantId].Activated = true;
			}
		}
	}
}
