/*
 * An achievement is a set of prerequisites, and each one compares a tracked property with an int
 * or bool target using a relation. check decides whether to unlock: every prerequisite must be
 * satisfied. On success it marks their properties dirty and fires AchievementUnlocked. Otherwise
 * an accumulative achievement averages the prerequisites' percent values and sends the change as a
 * command. Each achievement has at most one dependant, stored by id.
 */
using System.Collections.Generic;

namespace Dratetix {
	public struct Prerequisite
	{
		public IProperty property;
		public string description;
		public RelationType relType;
		public int intValue;
		public bool boolValue;
		
		public Prerequisite(IProperty p, string desc,
			RelationType rel, int value)
		{
			property = p;
			description = desc;
			relType = rel;
			intValue = value;
			// Only the field that matches the constructor's type is meaningful; the other is
			// zeroed, and both are passed to the property.
			boolValue = false;
		}
		
		public Prerequisite(IProperty p, string desc,
			RelationType rel, bool value)
		{
			property = p;
			description = desc;
			relType = rel;
			boolValue = value;
			intValue = 0;
		}
		
		public float percent()
		{
			return property.percent(intValue, boolValue);
		}
	}
	
	/**
	 * Manage the names of achievements.
	 **/
	public class Achievement : System.IEquatable<Achievement>
	{
		//the name of this achievement.
		public string name;
		
		//the service_id for this achievement.
		public string service_id;
		
		//the type of this achievement.
		public AchievementType type;
		
		//whether the achievement is cumulative.
		public bool isAccumulative;
		
		//the amount to which the achievement has been accomplished.
		public float percent;
		
		//the amount of progress this achievement has been made.
		public float delta;
		
		//the preqrequisites to uncover this achievement.
		protected List<Prerequisite> prerequisites;
		
		//the unique id for this achievement.
		protected int id;
		
		//the id of the dependent achievement.
		protected int dependantId;
		
		//indicates whether the achievement has been unlocked.
		protected bool unlocked;
		
		//indicates whether this achievement should be displayed.
		protected bool activated = true;
		
		/**
		 * @param id The unique identifier of the achievement.
		 * @param name The name of this achievement.
		 * @param service_id The service provider's id for this achievement.
		 * @param type The type of this achievement.
		 **/
		public Achievement (int id, string name, string service_id, AchievementType type)
		{
			this.id = id;
			dependantId = -1;
			this.name = name;
			this.service_id = service_id;
			this.type = type;
			prerequisites = new List<Prerequisite>();
		}
		
		/**
		 * Reigsters an achievement that depends on this achievements' unlocking.
		 * 
		 * @param id The id of the dependent achievement.
		 **/
		public void addDependant(int id)
		{
			// This overwrites any earlier dependant; the -1 set by the constructor means there is
			// none.
			dependantId = id;
		}
		
		/**
		 * Adds the prerequisites to this achievement and register the property.
		 *
		 * @param prerequisite The prerequisite to unlocking this achievement.
		 **/
		public void addPrerequisite(Prerequisite prerequisite, AchievementStore store)
		{
			prerequisites.Add(prerequisite);
			store.register(prerequisite.property.Name, this);
		}
		
		/**
		 * "==" operation of IEquatable.
		 **/
		public bool Equals(Achievement other)
		{
			// Equality compares ids only.
			return (id == other.id);
		}
		
		/**
		 * Returns whether this achievement is unlocked.
		 **/
		public bool Unlocked
		{
			set
			{
				unlocked = value;
			}
			get
			{
				return unlocked;
			}
		}
		
		/**
		 * Returns whether this achievement is going to be displayed.
		 **/
		public bool Activated
		{
			set
			{
				activated = value;
			}
			get
			{
				return activated;
			}
		}
		
		/**
		 * Retruns the unique id of this achievement.
		 **/
		public int Id
		{
			get
			{
				return id;
			}
		}
		
		/**
		 * Getter for the dependant.
		 **/
		public int DependantId
		{
			get
			{
				return dependantId;
			}
		}
		
		/**
		 * Checks whether this achievement should be unlocked.
		 **/
		public bool check()
		{
			// An achievement that is already unlocked or still hidden is never re-checked, so it
			// can unlock only once.
			if (unlocked || !activated)
				return false;
			
			bool res = true;
			
			float new_percent = 0f;
			
			// Progress is summed over all prerequisites even after one fails, so the average below
			// covers them all.
			foreach(Prerequisite prereq in prerequisites)
			{
				res = res && prereq.property.satisfies(prereq.relType,
					prereq.intValue, prereq.boolValue);
				
				new_percent += prereq.percent();
			}
			
			// With no prerequisites, res stays true, so such an achievement unlocks on its first
			// check.
			if (res)
			{
				unlocked = true;
				
				//toggle isDirty switch to rewrite achievements
				foreach (Prerequisite prereq in prerequisites)
				{
					prereq.property.setDirty();
				}
				
				MainLogic.Events.trigger(EventName.AchievementUnlocked,
					this, this);
				
				return true;
			}

			if (isAccumulative)
			{
				//update the percentage
				new_percent = new_percent/prerequisites.Count;
				// new_percent is now the average of the prerequisites. If they report 0.5 and 1.0,
				// it is 0.75, and if percent was 0.6, delta becomes 0.15.
				delta = new_percent - percent;
				percent = new_percent;
				// The achievement itself is the command argument, so it carries both percent and
				// delta.
				MainLogic.getInstance().execute(Command.UpdateAchievementProgress, this);
			}
			
			return false;
		}
	}
}
