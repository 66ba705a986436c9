/*
 * Checks the Server and its channel tree. Children are kept by name: the tests add, rename, remove
 * and copy them, and pass Connect, Connect2 and Disconnect to each child. Names are resolved
 * through parent and local scopes. Property channels and property links mirror another channel's
 * property, write back to it and let go on disconnect. A configuration survives a BinaryFormatter
 * round trip, and the shared and private updaters fire until removed or disposed.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using CyveDex;
using CyveDex.Channels;
using CyveDex.Values;
using Xunit;

namespace CyveDex.Tests
{
	public class ServerTests
	{
		/// <summary>A channel that counts its connects and searches by name, as a driver does.</summary>
		[Serializable]
		class Probe : VariableChannel
		{
			public int Connects, Connect2s, Disconnects;
			/// <summary>
			/// Each override only counts the call, so the test sees how often the server reached
			/// the child.
			/// </summary>
			public override void Connect() { Connects++; }
			public override void Connect2() { Connect2s++; }
			public override void Disconnect() { Disconnects++; }
			/// <summary>
			/// Exposes the protected OnObjectSearch so the test can resolve names as seen from this
			/// channel.
			/// </summary>
			public object Search(string name) { return OnObjectSearch(name); }
		}

		static NumericChannel Numeric(string description, double maximum)
		{
			NumericChannel channel = new NumericChannel();
			channel.Description = description;
			channel.Maximum = maximum;
			return channel;
		}

		[Fact]
		public void ChildrenAddFindRenameRemoveAndConnect()
		{
			Server server = new Server();
			Probe a = new Probe(), b = new Probe();
			server.Children.Add("B", b);
			server.Children.Add("A", a);

			server.Connect();
			server.Connect2();
			server.Disconnect();
			server.Children.Rename("B", "C");
			// A child can be renamed by its old name or by the channel itself.
			server.Children.Rename(a, "D");
			Channel[] channels = new Channel[2];
			server.Children.CopyTo(channels, 0);

			Assert.Equal(new[] { 1, 1, 1 }, new[] { b.Connects, b.Connect2s, b.Disconnects });
			Assert.Equal(new[] { "C", "D" }, server.Children.GetNames());
			// Children are kept in name order, not insertion order, so CopyTo puts b (C) before a
			// (D).
			Assert.Equal(new Channel[] { b, a }, channels);
			Assert.Equal("C", b.Name);
			Assert.Same(b, server.SearchObject("C"));
			Assert.Same(a, b.Search("D"));
			server.Children.Remove(a);
			// After removal the name no longer resolves from the server or from a sibling.
			Assert.Null(server.FindObject("D"));
			Assert.Null(b.Search("D"));
		}

		[Fact]
		public void NamesReachParentAndLocalScopes()
		{
			Server server = new Server();
			Collection group = new Collection("Group", new ChannelCollection());
			Probe top = new Probe(), shared = new Probe(), inner = new Probe(), local = new Probe();
			server.Children.Add("Top", top);
			server.Children.Add("Shared", shared);
			server.Children.Add("Group", group);
			group.Children.Add("Inner", inner);
			group.Children.Add("Shared", local);

			// Parent names the parent's Children collection.
			Assert.Same(server.Children, top.Search("Parent"));
			Assert.Same(top, inner.Search("Top"));
			// A name not found locally is looked up in the enclosing scope, either implicitly or
			// through Parent.Top.
			Assert.Same(top, inner.Search("Parent.Top"));
			Assert.Same(local, inner.Search("Shared"));
			// A local name hides an outer one, and a leading dot limits the search to the local
			// scope, so .Top finds nothing.
			Assert.Same(local, inner.Search(".Shared"));
			Assert.Null(inner.Search(".Top"));
			// A bare dot or a trailing dot with no name after it resolves to nothing.
			Assert.Null(inner.Search("Parent."));
			Assert.Null(inner.Search("."));
			Assert.Null(inner.Search("Missing"));
		}

		[Fact]
		public void PropertyChannelsMirrorFollowAndWriteBack()
		{
			Server server = new Server();
			NumericChannel pump = Numeric("Pump", 100);
			NumericPropertyChannel maximum = new NumericPropertyChannel { ChannelName = "Parent.Pump", PropertyName = "Maximum" };
			TextPropertyChannel description = new TextPropertyChannel { ChannelName = "Pump", PropertyName = "Description" };
			// A boolean view of a numeric property: Maximum 100 reads as true and 0 as false.
			BooleanPropertyChannel active = new BooleanPropertyChannel { ChannelName = "Pump", PropertyName = "Maximum" };
			server.Children.Add("Pump", pump);
			server.Children.Add("Maximum", maximum);
			server.Children.Add("Description", description);
			server.Children.Add("Active", active);

			server.Connect();
			Assert.Equal(100.0, maximum.Value.ToDouble());
			Assert.Equal("Pump", description.Value.ToString());
			Assert.True(active.Value.ToDouble() == 1);

			pump.Maximum = 0;
			Assert.False(active.Value.ToDouble() == 1);
			// Writing to a property channel writes through to the target channel's property.
			description.Value = new Text("Fan");
			maximum.Value = new CyveDex.Values.Double(70);
			Assert.Equal("Fan", pump.Description);
			Assert.Equal(70.0, pump.Maximum);

			// After disconnect the property channels read NotConnected and stop following the
			// target, while the target keeps the values written to it.
			server.Disconnect();
			Assert.Equal("Fan", pump.Description);
			Assert.Same(Values.Values.NotConnected, description.Value);
			Assert.Same(Values.Values.NotConnected, maximum.Value);
			pump.Maximum = 5;
			Assert.Same(Values.Values.NotConnected, maximum.Value);
		}

		[Fact]
		public void PropertyChannelsReachOutOfNestedCollections()
		{
			Server server = new Server();
			Collection group = new Collection("Group", new ChannelCollection());
			NumericPropertyChannel inner = new NumericPropertyChannel { ChannelName = "Pump", PropertyName = "Maximum" };
			server.Children.Add("Pump", Numeric("Pump", 40));
			server.Children.Add("Group", group);
			group.Children.Add("Inner", inner);

			server.Connect();

			// The unqualified name Pump, not found inside the group, resolves to the server's
			// Pump.
			Assert.Equal(40.0, inner.Value.ToDouble());
		}

		[Fact]
		public void MissingNamesLeaveNotConnectedOrTheOldValue()
		{
			Server server = new Server();
			NumericPropertyChannel noChannel = new NumericPropertyChannel { ChannelName = "Nope", PropertyName = "Maximum" };
			NumericPropertyChannel noProperty = new NumericPropertyChannel { ChannelName = "Pump", PropertyName = "Nope" };
			BooleanPropertyChannel noFlag = new BooleanPropertyChannel { ChannelName = "Pump", PropertyName = "Nope" };
			TextPropertyChannel noText = new TextPropertyChannel { ChannelName = "Pump", PropertyName = "Nope" };
			PropertyLink noSource = new PropertyLink { SourceChannelName = "Pump" };
			server.Children.Add("Pump", Numeric("Pump", 40));
			server.Children.Add("NoChannel", noChannel);
			server.Children.Add("NoProperty", noProperty);
			server.Children.Add("NoFlag", noFlag);
			server.Children.Add("NoText", noText);
			server.Children.Add("NoSource", noSource);
			noChannel.Value = new CyveDex.Values.Double(3);
			noProperty.Value = new CyveDex.Values.Double(3);
			noSource.Value = new CyveDex.Values.Double(3);

			server.Connect();
			noFlag.Value = Values.Values.True;
			noText.Value = new Text("Fan");

			// A missing channel leaves NotConnected after connect.
			Assert.Same(Values.Values.NotConnected, noChannel.Value);
			// A missing property keeps the value set earlier, 3.
			Assert.Equal(3.0, noProperty.Value.ToDouble());
			// Values written to boolean and text property channels with a missing property stay as
			// their own values.
			Assert.Same(Values.Values.True, noFlag.Value);
			Assert.Equal("Fan", noText.Value.ToString());
			// A link with no destination keeps its value of 3.
			Assert.Equal(3.0, noSource.Value.ToDouble());
		}

		[Fact]
		public void PropertyLinkCopiesTheSourceToTheDestination()
		{
			Server server = new Server();
			VariableChannel source = new VariableChannel(), destination = new VariableChannel();
			PropertyLink link = new PropertyLink { SourceChannelName = "Source", SourcePropertyName = "Value", DestinationChannelName = "Destination" };
			server.Children.Add("Source", source);
			server.Children.Add("Destination", destination);
			server.Children.Add("Link", link);
			source.Value = new CyveDex.Values.Double(5);

			server.Connect();
			// The link copies the source value once on connect and again on every change.
			Assert.Equal(5.0, destination.Value.ToDouble());
			source.Value = new CyveDex.Values.Double(6);
			Assert.Equal(6.0, destination.Value.ToDouble());

			server.Disconnect();
			source.Value = new CyveDex.Values.Double(7);
			// After disconnect the link reads NotConnected and the destination keeps the last
			// copied value of 6.
			Assert.Same(Values.Values.NotConnected, link.Value);
			Assert.Equal(6.0, destination.Value.ToDouble());
		}

		[Fact]
		public void SavedConfigurationRestoresChannelsAndLinks()
		{
			Server server = new Server();
			NumericThresholdChannel speed = new NumericThresholdChannel { Units = "rpm", DecimalDigits = 3, Maximum = 3000, High = 2500, HighColor = Color.Orange };
			speed.Description = "Shaft";
			VariableChannel setpoint = new VariableChannel { Value = new CyveDex.Values.Double(1200) };
			server.Children.Add("Count", new VariableChannel { Value = new Integer(255) });
			server.Children.Add("Speed", speed);
			server.Children.Add("Setpoint", setpoint);
			server.Children.Add("Label", new TextPropertyChannel { ChannelName = "Parent.Speed", PropertyName = "Description" });
			server.Children.Add("Running", new BooleanChannel { TrueText = "Yes" });
			BinaryFormatter formatter = new BinaryFormatter();
			MemoryStream stream = new MemoryStream();

			formatter.Serialize(stream, server);
			stream.Position = 0;
			// The whole tree is restored from the stream and must be connected again before the
			// property channels resolve their targets.
			Server restored = (Server)formatter.Deserialize(stream);
			restored.Connect();

			NumericThresholdChannel speedCopy = (NumericThresholdChannel)restored.FindObject("Speed");
			Assert.Equal("Server", restored.Name);
			// Names come back in name order: Count, Label, Running, Setpoint, Speed.
			Assert.Equal(new[] { "Count", "Label", "Running", "Setpoint", "Speed" }, restored.Children.GetNames());
			Assert.Equal(new object[] { "Shaft", "rpm", 3, 3000.0, 2500.0, Color.Orange },
				new object[] { speedCopy.Description, speedCopy.Units, speedCopy.DecimalDigits, speedCopy.Maximum, speedCopy.High, speedCopy.HighColor });
			Assert.Equal(1200.0, ((VariableChannel)restored.FindObject("Setpoint")).Value.ToDouble());
			// The Integer 255 keeps its type through the round trip, so hex formatting gives FF.
			Assert.Equal("FF", ((VariableChannel)restored.FindObject("Count")).Value.ToString("X", null));
			Assert.Equal("Yes", ((BooleanChannel)restored.FindObject("Running")).TrueText);
			// The restored label reconnects through Parent.Speed and reads the restored
			// description.
			Assert.Equal("Shaft", ((TextPropertyChannel)restored.FindObject("Label")).Value.ToString());
		}

		[Fact]
		public void UpdatersCallTheirHandlersUntilDisposed()
		{
			int fast = 0;
			Updater.UpdateEventHandler onFast = () => Interlocked.Increment(ref fast);
			Services.FastUpdater.Update += onFast;
			SpinWait.SpinUntil(() => fast >= 3, 5000);
			// The handler is removed from the shared FastUpdater so it does not keep running after
			// the test.
			Services.FastUpdater.Update -= onFast;
			Assert.True(fast >= 3);

			int own = 0;
			Updater updater = new Updater("Test", 10);
			updater.Update += () => Interlocked.Increment(ref own);
			SpinWait.SpinUntil(() => own >= 2, 5000);
			updater.Dispose();
			// A 200 ms pause lets any call already under way finish, then the count must stay
			// unchanged for another 100 ms to show that Dispose stopped the updater.
			Thread.Sleep(200);
			int stopped = own;
			Thread.Sleep(100);
			Assert.Equal(stopped, own);
		}
	}
}
