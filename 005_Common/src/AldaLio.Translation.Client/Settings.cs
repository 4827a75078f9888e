using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace AldaLio.Translation.Client
{
	/// <summary>
	///     Contains global settings used to communicate with the translation agency services.
	/// </summary>
	/// <remarks>
	///     All members of this class are thread-safe.
	/// </remarks>
	public static class Settings
	{
		internal const int CreationPollingBoosts = 5;
		internal static readonly TimeSpan MinCreationPollingDelay = TimeSpan.FromSeconds(5);

		/// <summary>
		/// One lock guards every mutable setting below, so reads never see a value that is half
		/// written.
		/// </summary>
		private static readonly object SettingsLock = new object();

		private static TimeSpan defaultPollingDelay = TimeSpan.FromSeconds(30);
		private static Uri servicesUrl = new Uri("https://api2g.agency.example");
		private static string privateKey = string.Empty;
		private static string vendorApplicationName = string.Empty;
		private static string vendorApplicationVersion = string.Empty;
		private static string vendorHostName = string.Empty;
		private static string vendorHostVersion = string.Empty;

		/// <summary>
		///     Gets or sets the private key assigned by the Translation Agency system.
		/// </summary>
		/// <exception cref="ArgumentNullException">
		///     Value specified in the set accessor was <see langword="null"/>.
		/// </exception>
		public static string PrivateKey
		{
			get
			{
				// Reads take the lock too, so a value written on another thread is always seen.
				lock (SettingsLock)
				{
					return privateKey;
				}
			}
			set
			{
				lock (SettingsLock)
				{
					// The null check runs inside the lock. Nothing is changed when it throws.
					if (value == null)
						throw new ArgumentNullException();

					// Setting the same key again returns early, so the cache reset and the polling
					// start are skipped.
					if (privateKey == value)
						return;

					privateKey = value;
				}

				// Runs after the lock is released, so SettingsLock is not held while caches reset
				// or polling threads start.
				ResetCache();

				// Since private key is set, polling threads may start.
				Document.StartValidationPollingIfNeeded();
				Project.StartPollingIfNeeded();
			}
		}

		/// <summary>
		///     Gets or sets the application name. Maximum 128 characters.
		/// </summary>
		/// <remarks>
		///     This information may be used by the Translation Agency system and partners
		///     when plugins, e.g. the Translation Agency CMS Connect, or third party systems
		///     use the Webservices. The value will be used by the Translation Agency system
		///     to return suitable protocol output and ease debug. Additionally,
		///     the number of data will be calculated on an application level.
		/// </remarks>
		/// <exception cref="ArgumentNullException">
		///     Value specified in the set accessor was <see langword="null"/>.
		/// </exception>
		/// <exception cref="ArgumentException">
		///     Value specified in the set accessor contains trailing white space and is not suitable as a product token.
		/// </exception>
		public static string VendorApplicationName
		{
			get
			{
				lock (SettingsLock)
				{
					return vendorApplicationName;
				}
			}
			set
			{
				// Validation runs before the lock is taken. A rejected value leaves the old one in
				// place.
				if (value == null)
					throw new ArgumentNullException();

				if (!Infrastructure.ValidateProductToken(value))
					throw new ArgumentException("Vendor application name cannot contain a space, a delimeter or a non-Latin character.");

				lock (SettingsLock)
				{
					vendorApplicationName = value;
				}

				// The HTTP client is reset on every assignment, even for an unchanged value,
				// unlike PrivateKey and ServicesUrl.
				Infrastructure.ResetHttpClient();
			}
		}

		/// <summary>
		///     Gets or sets the application version. Maximum 32 characters.
		/// </summary>
		/// <remarks>
		///     This information may be used by the Translation Agency system and partners
		///     when plugins, e.g. the Translation Agency CMS Connect, or third party systems
		///     use the Webservices. The value will be used by the Translation Agency system
		///     to return suitable protocol output and ease debug.
		/// </remarks>
		/// <exception cref="ArgumentNullException">
		///     Value specified in the set accessor was <see langword="null"/>.
		/// </exception>
		/// <exception cref="ArgumentException">
		///     Value specified in the set accessor contains trailing white space and is not suitable as a product token.
		/// </exception>
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "version", Justification = "String can also hold the value null.")]
		public static string VendorApplicationVersion
		{
			get
			{
				lock (SettingsLock)
				{
					return vendorApplicationVersion;
				}
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException();

				// Same token rule as the application name.
				if (!Infrastructure.ValidateProductToken(value))
					throw new ArgumentException("Vendor application version cannot contain a space, a delimeter or a non-Latin character.");

				lock (SettingsLock)
				{
					vendorApplicationVersion = value;
				}

				// Reset outside the lock, as in the other vendor setters.
				Infrastructure.ResetHttpClient();
			}
		}

		/// <summary>
		///     Gets or sets the plug-in name. Maximum 128 characters.
		/// </summary>
		/// <remarks>
		///     This information may be used by the Translation Agency system
		///     and partners when plugins, e.g. the Translation Agency CMS Connect,
		///     or 3rd party systems use the Webservices. The value will be used
		///     by the Translation Agency system to return suitable protocol output
		///     and ease debug. Additionally, the number of data will be calculated
		///     on a plug-in level.
		/// </remarks>
		/// <exception cref="ArgumentNullException">
		///     Value specified in the set accessor was <see langword="null"/>.
		/// </exception>
		/// <exception cref="ArgumentException">
		///     Value specified in the set accessor contains trailing white space and is not suitable as a product token.
		/// </exception>
		public static string VendorHostName
		{
			get
			{
				lock (SettingsLock)
				{
					return vendorHostName;
				}
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException();

				if (!Infrastructure.ValidateProductToken(value))
					throw new ArgumentException("Vendor host name cannot contain a space, a delimeter or a non-Latin character.");

				lock (SettingsLock)
				{
					vendorHostName = value;
				}

				Infrastructure.ResetHttpClient();
			}
		}

		/// <summary>
		///     Gets or sets the plug-in version. Maximum 32 characters.
		/// </summary>
		/// <remarks>
		///     This information may be used by the Translation Agency system
		///     and partners when plugins, e.g. the Translation Agency CMS Connect,
		///     or 3rd party systems use the Webservices. The value will be used
		///     by the Translation Agency system to return suitable protocol output
		///     and ease debug.
		/// </remarks>
		/// <exception cref="ArgumentNullException">
		///     Value specified in the set accessor was <see langword="null"/>.
		/// </exception>
		/// <exception cref="ArgumentException">
		///     Value specified in the set accessor contains trailing white space and is not suitable as a product token.
		/// </exception>
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "version", Justification = "String can also hold the value null.")]
		public static string VendorHostVersion
		{
			get
			{
				lock (SettingsLock)
				{
					return vendorHostVersion;
				}
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException();

				if (!Infrastructure.ValidateProductToken(value))
					throw new ArgumentException("Vendor host version cannot contain a space, a delimeter or a non-Latin character.");

				lock (SettingsLock)
				{
					vendorHostVersion = value;
				}

				Infrastructure.ResetHttpClient();
			}
		}

		/// <summary>
		///     Gets or sets the base URL of the Translation Agency services.
		/// </summary>
		/// <exception cref="ArgumentNullException">
		///		Value specified in the set accessor was <see langword="null"/>.
		/// </exception>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Uri ServicesUrl
		{
			get
			{
				lock (SettingsLock)
				{
					return servicesUrl;
				}
			}
			set
			{
				lock (SettingsLock)
				{
					// A null URL throws inside the lock and leaves the old URL in place.
					if (value == null)
						throw new ArgumentNullException();

					// Uri equality is used, so an equal URL skips the cache reset.
					if (servicesUrl == value)
						return;

					servicesUrl = value;
				}

				// Clears cached responses so nothing fetched from the old URL is reused.
				ResetCache();
			}
		}

		/// <summary>
		/// No range check is done. Any TimeSpan, including zero or a negative one, is stored as
		/// given.
		/// </summary>
		internal static TimeSpan DefaultPollingDelay
		{
			get
			{
				lock (SettingsLock)
				{
					return defaultPollingDelay;
				}
			}
			set
			{
				lock (SettingsLock)
				{
					defaultPollingDelay = value;
				}
			}
		}

		/// <summary>
		///     Resets the cache that is used to hold responses from the server
		///     for certain operations (e.g. getting supported languages, leveraging projects).
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void ResetCache()
		{
			// Resets the HTTP client first, then invalidates the terminology and invoicing account
			// caches.
			Infrastructure.ResetHttpClient();
			Terminology.ResetCache();
			InvoicingAccount.ResetCache();
		}
	}
}
