/*
 * Checks TEvent dispatch keyed by event value: listeners added under one key each hear an execute
 * of that key, in the order added and with both arguments, hear nothing of other keys, and stop
 * hearing once removed.
 */
using System.Collections.Generic;
using Xunit;

public class EventTests : TestBase
{
	[Fact]
	public void ListenersHearTheirEventWithItsArgumentsUntilRemoved()
	{
		List<string> heard = new List<string>();
		Listener<string, int> first = ( name, count ) => heard.Add( "first " + name + " " + count );
		Listener<string, int> second = ( name, count ) => heard.Add( "second " + name + " " + count );
		TEvent<GameEvent, string, int>.add( GameEvent.MOVE_TO, first );
		TEvent<GameEvent, string, int>.add( GameEvent.MOVE_TO, second );

		TEvent<GameEvent, string, int>.execute( GameEvent.MOVE_TO, "home", 2 );
		TEvent<GameEvent, string, int>.execute( GameEvent.MOVE_TO_END, "other event", 0 );
		TEvent<GameEvent, string, int>.remove( GameEvent.MOVE_TO, first );
		TEvent<GameEvent, string, int>.execute( GameEvent.MOVE_TO, "shop", 3 );
		TEvent<GameEvent, string, int>.remove( GameEvent.MOVE_TO, second );
		// With both listeners removed this execute reaches nobody, so the list ends with three
		// entries.
		TEvent<GameEvent, string, int>.execute( GameEvent.MOVE_TO, "nobody", 4 );

		Assert.Equal( new[] { "first home 2", "second home 2", "second shop 3" }, heard );
	}
}
