/*
 * Keeps the program's update and licence information in one shared instance, guarded by a lock.
 * The information is read from and written to a machine-level isolated storage file as nine text
 * lines. LoadVersionInformation fills the held value from that file, or from defaults (the current
 * version and a fixed check date) when the file is missing or unreadable. UpdateVersionInformation
 * fetches data through Communication and, unless it is flagged IsDefault, saves it and swaps it
 * in. Callers should run LoadVersionInformation before reading UpdateInformation or checking for a
 * new version.
 */
using PDFCombiner.Common;
using PDFCombiner.Resources;
using System;
using System.IO;
using System.IO.IsolatedStorage;

namespace PDFCombiner.Common
{
	public class VersionManager
	{
		/// <summary>
		/// Private so that the static Instance property is the only way to reach a manager.
		/// </summary>
		private VersionManager()
		{
		}

		public bool DonateInProgress { get; set; } = false;

		private VersionInformation updateInformation;
		private readonly object updateInformationLock = new object();

		public VersionInformation UpdateInformation
		{
			get
			{
				VersionInformation toReturn;
				lock (updateInformationLock)
				{
					// Builds the returned value while holding the lock, so this read cannot
					// interleave with a load or an update that is replacing the field.
					toReturn = new VersionInformation(updateInformation);
				}

				return toReturn;
			}
		}

		public void LoadVersionInformation()
		{
			using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetMachineStoreForAssembly())
			{
				if (isolatedStorage.FileExists(Resources.Resources.IsolatedStorage_FileName))
				{
					using (IsolatedStorageFileStream storageFileStream = new IsolatedStorageFileStream(Resources.Resources.IsolatedStorage_FileName, FileMode.Open, isolatedStorage))
					using (StreamReader reader = new StreamReader(storageFileStream))
					{
						VersionInformation newUpdateInformation;

						try
						{
							// Reads the nine lines in the order the private
							// UpdateVersionInformation writes them: major, minor, check year,
							// month and day, URL, then licence year, month and day.
							newUpdateInformation = new VersionInformation
							{
								LatestVersion = new Version
								{
									Major = int.Parse(reader.ReadLine()),
									Minor = int.Parse(reader.ReadLine())
								},
								LastUpdateCheckDate = new DateTime(int.Parse(reader.ReadLine()),
																   int.Parse(reader.ReadLine()),
																   int.Parse(reader.ReadLine())),
								LatestVersionUrl = reader.ReadLine(),
								FullLicenceUntil = new DateTime(int.Parse(reader.ReadLine()),
															    int.Parse(reader.ReadLine()),
															    int.Parse(reader.ReadLine()))
							};
						}
						catch
						{
							// A missing line or a bad number lands here, and the defaults are
							// used; FullLicenceUntil is not set in this fallback.
							newUpdateInformation = new VersionInformation
							{
								LatestVersion = Version.Current,
								LastUpdateCheckDate = new DateTime(2015, 1, 1),
								LatestVersionUrl = string.Empty
							};
						}

						lock (updateInformationLock)
						{
							updateInformation = newUpdateInformation;
						}
					}

					// Returning here means the defaults below apply only when the storage file
					// does not exist.
					return;
				}
			}

			lock (updateInformationLock)
			{
				updateInformation = new VersionInformation
				{
					LatestVersion = Version.Current,
					LastUpdateCheckDate = new DateTime(2015, 1, 1),
					LatestVersionUrl = string.Empty
				};
			}
		}

		public void UpdateVersionInformation()
		{
			VersionInformation newVersionInfo = Communication.UpdateVersionInformation();
			// A result flagged IsDefault is dropped, so the file and the held value keep their
			// previous contents.
			if (!newVersionInfo.IsDefault)
			{
				UpdateVersionInformation(newVersionInfo);
			}
		}

		public bool CheckIfNewVersionIsAvailable()
		{
			Version latestVersion;
			lock (updateInformationLock)
			{
				// UpdateInformation takes this same lock again; C# locks are re-entrant on one
				// thread, so this nesting does not deadlock.
				latestVersion = UpdateInformation.LatestVersion;
			}

			return Version.Current.UpdateNeeded(latestVersion);
		}

		private void UpdateVersionInformation(VersionInformation newVersionInformation)
		{
			// FileMode.Create truncates an existing file, so every save replaces all nine lines.
			using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetMachineStoreForAssembly())
			using (IsolatedStorageFileStream storageFileStream = new IsolatedStorageFileStream(Resources.Resources.IsolatedStorage_FileName, FileMode.Create, isolatedStorage))
			using (StreamWriter writer = new StreamWriter(storageFileStream))
			{
				writer.WriteLine(newVersionInformation.LatestVersion.Major);
				writer.WriteLine(newVersionInformation.LatestVersion.Minor);
				writer.WriteLine(newVersionInformation.LastUpdateCheckDate.Year);
				writer.WriteLine(newVersionInformation.LastUpdateCheckDate.Month);
				writer.WriteLine(newVersionInformation.LastUpdateCheckDate.Day);
				writer.WriteLine(newVersionInformation.LatestVersionUrl);
				writer.WriteLine(newVersionInformation.FullLicenceUntil.Year);
				writer.WriteLine(newVersionInformation.FullLicenceUntil.Month);
				writer.WriteLine(newVersionInformation.FullLicenceUntil.Day);

				writer.Flush();

				// The field is replaced only after every line is written and flushed, so a write
				// that throws leaves the held value unchanged.
				lock (updateInformationLock)
				{
					updateInformation = newVersionInformation;
				}
			}
		}

		public static VersionManager Instance { get; } = new VersionManager();
	}
}
