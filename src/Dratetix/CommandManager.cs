/*
 * Maps each Command to a single handler and runs it on request. register replaces any earlier
 * handler for that command, and unregister removes it. execute does nothing for a command that has
 * no handler.
 */
using System.Collections.Generic;

namespace Dratetix {
	public class CommandManager {
		protected Dictionary<Command, CommandHandler> handlers;
		
		public delegate void CommandHandler(object args);
		
		public CommandManager()
		{
			handlers = new Dictionary<Command, CommandHandler>();
		}
		
		/**
		 * Registers this handler to a command.
		 * @param command The command to register this handler to.
		 * @param handler The handler function.
		 **/
		public void register(Command command, CommandHandler handler)
		{
			handlers[command] = handler;
		}
		
		/**
		 * Unregisters the handler for this command if exists.
		 * @param command The command to unregister.
		 **/	
		public void unregister(Command command)
		{
			handlers.Remove(command);
		}
		
		/**
		 * Executes an appropriate handler which requires args as arguments.
		 * @param name The command.
		 * @param args The arguments that can be retrieved in handler.
		 **/
		public void execute(Command command, System.Object args)
		{
			if (handlers.ContainsKey(command))
			{
				// The handler runs synchronously and finishes before execute returns.
				handlers[command](args);
			}
		}
	}
}
