/*
 * Checks that settings written to a local backup file can be read back into a second, empty
 * AppSettings. It also checks that a truncated backup file is reported through the insights
 * service without losing values already read. Both instances sit on an in-memory storage fake and
 * a pass-through security fake, so the backup holds exactly what the setters received. The test
 * registers the file store, the saved settings and an auth helper fake in the Mvx container before
 * LocalBackup is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.File;
using ObvaTec.Common.Portable.Services;
using ObvaTec.Common.Services;
using ObvaTec.Common.Services.Analytics;
using ObvaTec.Common.Services.Security;
using ObvaTec.Common.Utils;
using Xunit;

namespace ObvaTec.Tests.Common
{
	public class SettingsBackupTests : CommonTest
	{
		/// <summary>
		/// Builds an IStorage fake backed by a private dictionary. A call whose method name starts
		/// with Set stores its second argument under its first. A call starting with Get returns
		/// the stored value for that key, or null when the key was never set. Every other call
		/// returns null.
		/// </summary>
		private static IStorage MemoryStorage()
		{
			var values = new Dictionary<string, object>();
			var storage = Fake.Of<IStorage>();
			Fake.Of(storage).Answer = (method, args) =>
			{
				object value;
				if (method.Name.StartsWith("Set"))
					values[(string)args[0]] = args[1];
				return method.Name.StartsWith("Get") && values.TryGetValue((string)args[0], out value) ? value : null;
			};
			return storage;
		}

		/// <summary>
		/// Builds an ISecurityService fake whose every method returns its first argument unchanged,
		/// so encrypting and decrypting leave values as they were.
		/// </summary>
		internal static ISecurityService PlainText()
		{
			var security = Fake.Of<ISecurityService>();
			Fake.Of(security).Answer = (method, args) => args[0];
			return security;
		}

		[Fact]
		public void BackupRestoresTheSignedInUserAndReportsACorruptFile()
		{
			CommonKit.Boot();
			// A new GUID folder under the temp path keeps separate runs from reading each other's
			// backup files.
			var files = new MvxFileStore(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));
			Mvx.RegisterSingleton<IMvxFileStore>(files);
			var lastSync = new DateTime(2026, 12, 1, 8, 30, 0);
			var saved = new AppSettings(MemoryStorage(), PlainText()) { DomainName = "Care", UserId = 42, IsAdmin = true, MobileClientLastSyncDateTime = lastSync };

			Mvx.RegisterSingleton<IAppSettings>(saved);
			Mvx.RegisterSingleton(Fake.Of<IAuthHelper>());
			saved.LocalBackup("settings.bak");
			var restored = new AppSettings(MemoryStorage(), PlainText());
			// The second instance starts with its own empty storage, so the values asserted below
			// can only have come from the backup file.
			restored.ReadBackup("settings.bak");

			Assert.Equal("Care", restored.DomainName);
			Assert.Equal(42, restored.UserId);
			Assert.True(restored.IsAdmin);
			Assert.Equal(lastSync, restored.MobileClientLastSyncDateTime);
			// A well-formed backup is read without any call to the insights service.
			Assert.Empty(Fake.Of(Mvx.Resolve<IInsightsService>()).Calls);

			// The backup is overwritten with a cut-off JSON object. Reading it must make exactly
			// one insights call and leave UserId at the 42 read earlier.
			files.WriteFile("settings.bak", "{\"domain_name\":");
			restored.ReadBackup("settings.bak");
			Assert.Single(Fake.Of(Mvx.Resolve<IInsightsService>()).Calls);
			Assert.Equal(42, restored.UserId);
		}
	}
}
