using System;
using UnityEngine;
using Xunit;

public class MessengerTests : GameTest
{
	[Fact]
	public void J78_subscribers_receive_their_key_and_destroy_messages_remove_the_named_object()
	{
		var messenger = Make<Messenger>();
		var rock = Make<DestroySelfOnMessage>("Rock");
		var other = Make<DestroySelfOnMessage>("Tree");
		string heard = null;
		messenger.Subscribe("tree", m => heard = m.message);
		Headless.Step();

		messenger.Publish("tree", new Message(this, "grown"));
		messenger.Publish("destroy", new Message(this, "Rock"));
		Headless.Step();

		Assert.Equal("grown", heard);
		Assert.False(rock);
		Assert.True(other);
	}

	[Fact]
	public void J78_a_message_without_a_sender_is_refused()
	{
		Assert.Throws<ArgumentNullException>(() => new Message(null, "x"));
	}
}
