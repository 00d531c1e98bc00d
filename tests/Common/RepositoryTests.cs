/*
 * These tests check that DbList numbers rows, rejects a duplicate key and can hand out copies.
 * They also check that a message written with CSVUtils reads back whole when its text holds a
 * separator.
 */
using System;
using System.IO;
using System.Threading;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.File;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services.Analytics;
using ObvaTec.Common.Services.Repository;
using Xunit;

namespace ObvaTec.Tests.Common
{
	public class RepositoryTests : CommonTest
	{
		[Fact]
		public void TableNumbersNewRowsRefusesDuplicateKeysAndHandsOutSafeCopies()
		{
			CommonKit.Boot();
			var alarms = new DbList<Alarm>();
			alarms.Insert(new Alarm(), false);
			alarms.Insert(new Alarm(), false);
			// The two rows without an id get ids 1 and 2, so the explicit Id 2 is a duplicate. It
			// is left out and reported to insights once.
			alarms.Insert(new Alarm { Id = 2 }, false);

			Assert.Equal(new[] { 1, 2 }, alarms.ToList(secure: false).ConvertAll(a => a.Id));
			Assert.Single(Fake.Of(Mvx.Resolve<IInsightsService>()).Calls);
			// A secure list holds copies, which the change at 596 proves. The plain list at 598
			// holds the stored objects themselves.
			var copy = alarms.ToList(secure: true);
			copy[0].Id = 9;
			Assert.Equal(1, alarms[0].Id);
			Assert.Same(alarms[0], alarms.ToList()[0]);
		}

		[Fact]
		public void AStoredTextHoldingTheSeparatorIsReadBackWholeWithTheFieldsAfterIt()
		{
			CommonKit.Boot();
			// Each run gets its own fresh temporary folder.
			Mvx.RegisterSingleton<IMvxFileStore>(new MvxFileStore(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName));
			Mvx.RegisterSingleton(SettingsBackupTests.PlainText());
			var messages = new DbList<Message>();
			messages.Insert(new Message { Id = 7, MessageText = "Milk | bread", SenderId = 201 }, false);

			CSVUtils.Write(messages);

			// The test polls for up to five seconds until one row can be read.
			Assert.True(SpinWait.SpinUntil(() => CSVUtils.Get<Message>().Count == 1, 5000));
			var read = CSVUtils.Get<Message>()[0];
			Assert.Equal("Milk | bread", read.MessageText);
			Assert.Equal(201, read.SenderId);
		}
	}
}
