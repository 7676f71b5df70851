/*
 * Stores account credentials in a local XML file and builds deferred web requests for account
 * registration, account checks and shape library listings. GetAccountCredentials never throws for
 * a missing, unreadable, rootless or unversioned file; it logs and returns a fresh
 * AccountCredentials instead. SetAccountCredentials writes a versioned document whose password is
 * encrypted, and GetAccountCredentials chooses its decryption by that version. The three request
 * methods send nothing themselves: each wraps a lambda in a DelegateRequest, and the lambda runs
 * later with a client from the shared provider and a URL from the URL template.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Lantevex.QuataTor.Common;
using Lantevex.QuataTor.Common.Model.Account;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Logging;
using Lantevex.QuataTor.Common.Utilities.Requests;
using Lantevex.QuataTor.Data.Account;

internal sealed class AccountRepository : IAccountRepository
{
	private IUrlTemplate _apiServices;

	private IWebApiClientProvider _requestFactory;

	public AccountRepository(IUrlTemplate apiServices, IWebApiClientProvider requestFactory)
	{
		if (apiServices == null)
		{
			throw new ArgumentNullException("apiServices");
		}
		if (requestFactory == null)
		{
			throw new ArgumentNullException("requestFactory");
		}
		_apiServices = apiServices;
		_requestFactory = requestFactory;
	}

	/// <summary>
	/// Highest format version this reader accepts; it is also stamped on every file written.
	/// </summary>
	private static readonly Version _serializationFormatVersion = new Version("1.0.0.0");

	/// <summary>
	/// Same salt for every encrypt and decrypt call, so both directions must keep using it.
	/// </summary>
	private static byte[] _saltValue = Encoding.UTF8.GetBytes("Lantevex");

	public AccountCredentials GetAccountCredentials()
	{
		AccountCredentials accountCredentials = new AccountCredentials();
		// A missing file is not an error: the caller gets credentials left as the constructor sets
		// them.
		if (!File.Exists(Consts.AccountConfigFileName))
		{
			Logger.Verbose("The account configuration file does not exist");
			return accountCredentials;
		}
		XmlDocument xmlDocument;
		try
		{
			xmlDocument = LoadConfigDocument(Consts.AccountConfigFileName);
		}
		catch (Exception exception)
		{
			Logger.Error("The account configuration file could not been loaded", exception);
			return accountCredentials;
		}
		XmlElement xmlElement = xmlDocument["lantevex-accountconfig"];
		if (xmlElement == null)
		{
			Logger.Error("The corrupted account configuration file has no valid content");
			return accountCredentials;
		}
		Version version;
		try
		{
			// GetAttribute yields an empty string for a missing attribute, and new Version("")
			// throws, so a file without a version is handled as corrupt.
			version = new Version(xmlElement.GetAttribute("serializationFormatVersion"));
		}
		catch (Exception exception2)
		{
			Logger.Error("The corrupted account configuration file has no valid version", exception2);
			return accountCredentials;
		}
		if (version > _serializationFormatVersion)
		{
			Logger.Error("The account configuration file has a newer format than supported");
			return accountCredentials;
		}
		XmlElement xmlElement2 = xmlElement["username"];
		if (xmlElement2 != null)
		{
			accountCredentials.Username = xmlElement2.InnerText.Trim();
		}
		XmlElement xmlElement3 = xmlElement["password"];
		if (xmlElement3 != null)
		{
			string text = xmlElement3.InnerText.Trim();
			// An empty password skips decryption, matching SetAccountCredentials, which writes an
			// empty password unencrypted.
			if (text != string.Empty)
			{
				if (version < new Version("1.0.0.0"))
				{
					try
					{
						text = SymmetricEncryption.Decrypt<RijndaelManaged>(text, "IwKbd/=C . Ronk|~#LW3nl%hnKMJC73", _saltValue, 32, 16);
					}
					catch (Exception exception3)
					{
						Logger.Verbose("The password of the account configuration file could not be decrypted", exception3);
						text = string.Empty;
					}
				}
				else
				{
					// This DES call sits outside any try, so a decryption failure here propagates
					// out of GetAccountCredentials.
					text = SymmetricEncryption.Decrypt<DESCryptoServiceProvider>(text, "IwKbd/=C . Ronk|~#LW3nl%hnKMJC73", _saltValue, 8, 8);
				}
			}
			accountCredentials.Password = text;
		}
		return accountCredentials;
	}

	public void SetAccountCredentials(AccountCredentials value)
	{
		// Both fields empty means "forget the account": the file is removed, and a later
		// GetAccountCredentials returns default credentials.
		if (string.IsNullOrEmpty(value.Username) && string.IsNullOrEmpty(value.Password))
		{
			if (File.Exists(Consts.AccountConfigFileName))
			{
				File.Delete(Consts.AccountConfigFileName);
			}
			return;
		}
		XmlDocument xmlDocument = new XmlDocument();
		// AppendChild returns the node it appended, so this pattern match succeeds for the new
		// root element.
		if (xmlDocument.AppendChild(xmlDocument.CreateElement("lantevex-accountconfig")) is XmlElement xmlElement)
		{
			xmlElement.SetAttribute("serializationFormatVersion", _serializationFormatVersion.ToString());
			xmlElement.AppendChild(xmlDocument.CreateElement("username")).InnerText = value.Username;
			string text = value.Password;
			if (text != string.Empty)
			{
				text = SymmetricEncryption.Encrypt<DESCryptoServiceProvider>(text, "IwKbd/=C . Ronk|~#LW3nl%hnKMJC73", _saltValue, 8, 8);
			}
			xmlElement.AppendChild(xmlDocument.CreateElement("password")).InnerText = text;
		}
		try
		{
			// Save failures are logged and swallowed, so the caller is not told that the
			// credentials were not stored.
			SaveConfigDocument(xmlDocument, Consts.AccountConfigFileName);
		}
		catch (Exception exception)
		{
			Logger.Error("The account configuration file could not been saved", exception);
		}
	}

	/// <summary>
	/// Only builds the request; when it runs, it posts the registration with empty credentials and
	/// returns the Id of the created item.
	/// </summary>
	public IRequest<string> AddAccount(string emailAddress, string name, string password)
	{
		return new DelegateRequest<string>(_requestFactory, (IWebApiClient client) => client.PostJson<ItemReference>(new Uri(_apiServices.GetServiceUrl()), new UserRegistration
		{
			EmailAddress = emailAddress,
			Name = name,
			Password = password
		}, string.Empty, string.Empty).Id, 0.45f, 0.1f);
	}

	public IRequest<AccountCheckResult> CheckAccount(string email, string password = null)
	{
		// email and password are both given to FillTemplate to form the URL; password may be left
		// null.
		return new DelegateRequest<AccountCheckResult>(_requestFactory, (IWebApiClient client) => client.GetJson<AccountCheckResult>(new Uri(_apiServices.FillTemplate(email, password)), string.Empty, string.Empty), 0.45f, 0.1f);
	}

	public IRequest<IEnumerable<ShapeLibraryItem>> GetShapeLibraries(AccountCredentials accountCredentials)
	{
		// Username and Password are read when the lambda runs, not when the request is built.
		return new DelegateRequest<IEnumerable<ShapeLibraryItem>>(_requestFactory, (IWebApiClient client) => client.GetJson<List<ShapeLibraryItem>>(new Uri(_apiServices.GetApiVersion()), accountCredentials.Username, accountCredentials.Password), 0.45f, 0.1f);
	}

	/// <summary>
	/// CheckCharacters off lets files with characters that are invalid in XML still load;
	/// PreserveWhitespace keeps text as written, which is why the reader trims values.
	/// </summary>
	protected static XmlDocument LoadConfigDocument(string filename)
	{
		XmlReaderSettings xmlReaderSettings = new XmlReaderSettings
		{
			CheckCharacters = false
		};
		XmlDocument xmlDocument = new XmlDocument
		{
			PreserveWhitespace = true
		};
		using (XmlReader reader = XmlReader.Create(filename, xmlReaderSettings))
		{
			xmlDocument.Load(reader);
		}
		return xmlDocument;
	}

	protected static void SaveConfigDocument(XmlDocument xmlDocument, string filename)
	{
		// CheckCharacters off mirrors the loader, so values the loader accepts can also be written
		// back.
		XmlWriterSettings settings = new XmlWriterSettings
		{
			Indent = true,
			CheckCharacters = false
		};
		using (XmlWriter w = XmlWriter.Create(filename, settings))
		{
			xmlDocument.Save(w);
		}
	}
}
