using System;
using System.IO;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using System.Text.Json;
using System.Text;

namespace AlbeLix.Helper;

public static class ZippedXmlSerializationHelper
{
	/// <summary>
	/// The archive is built in memory and copied to the file only after Finish has written the
	/// central directory. The file is opened, and an existing one emptied, only then, so a failed
	/// serialization leaves it as it was.
	/// </summary>
	public static void SerializeToFileInZip(object obj, string name, string zip, string password = null)
	{
		using (MemoryStream memStream = new MemoryStream())
		{
			using (ZipOutputStream zipStream = new ZipOutputStream(memStream))
			{
				// The password must be set before PutNextEntry, because entries are encrypted
				// from that point on. Only null means no password here.
				if (password != null)
					zipStream.Password = password;

				// Add new entry to output stream.
				ZipEntry entry = new ZipEntry(name)
				{
					DateTime = DateTime.Now
				};
				zipStream.PutNextEntry(entry);
				XmlSerializer serializer = new XmlSerializer(obj.GetType());
				serializer.Serialize(zipStream, obj);
				zipStream.CloseEntry();

				zipStream.Finish();

				using (FileStream fileStream = new FileStream(zip, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
				{
					// Writing left the position at the end, so rewind before copying.
					memStream.Seek(0, SeekOrigin.Begin);
					memStream.CopyTo(fileStream);
					fileStream.Close();
					zipStream.Close();

					memStream.Close();
				}
			}
		}
	}

	/// <summary>
	/// Returns null for a missing file, a blank name or no matching entry.
	/// </summary>
	public static object DeserializeFromFileInZip(Type type, string name, string zip, string password = null)
	{
		if (!File.Exists(zip))
			return null;

		if (string.IsNullOrWhiteSpace(name))
			return null;

		object obj = null;

		using (FileStream fileStream = new FileStream(zip, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
		{
			using (ZipInputStream zipStream = new ZipInputStream(fileStream))
			{
				if (password != null)
					zipStream.Password = password;

				ZipEntry entry;
				while ((entry = zipStream.GetNextEntry()) != null)
				{
					// Only the file-name part is compared, ignoring case, so "data/Settings.xml"
					// matches "settings.xml".
					if (!string.Equals(Path.GetFileName(entry.Name), name, StringComparison.InvariantCultureIgnoreCase))
						continue;

					XmlSerializer serializer = new XmlSerializer(type);
					// zipStream is positioned at this entry's data, so the serializer reads only
					// that entry.
					obj = serializer.Deserialize(zipStream);

					break;
				}
				zipStream.Close();

				fileStream.Close();
			}
		}

		return obj;
	}
}

/// <summary>
/// Provides helper methods for serializing and deserializing objects in ZIP files using JSON format.
/// </summary>
public static class ZippedJsonSerializationHelper
{
	/// <summary>
	/// Serializes an object to JSON format and saves it in a specified ZIP file with an optional password protection.
	/// </summary>
	/// <param name="obj">The object to be serialized.</param>
	/// <param name="entryName">The name of the entry within the ZIP file.</param>
	/// <param name="zipFilePath">The file path to save the ZIP file.</param>
	/// <param name="password">Optional. The password to protect the ZIP file.</param>
	public static void SerializeToFileInZip<T>(T obj, string entryName, string zipFilePath, string? password = null)
		where T : class
	{
		// Serialize the object to JSON
		string json = JsonSerializer.Serialize(obj);

		// Convert the JSON string to byte array and create a memory stream from it
		byte[] jsonBytes = Encoding.UTF8.GetBytes(json);
		using (var memoryStream = new MemoryStream(jsonBytes))
		{
			// FileMode.Create replaces an existing file of the same name.
			using (var fileStream = new FileStream(zipFilePath, FileMode.Create, FileAccess.Write, FileShare.Read))
			{
				using (var zipOutputStream = new ZipOutputStream(fileStream))
				{
					// A blank or whitespace password means no encryption here, whereas the XML
					// helper treats only null that way.
					if (!string.IsNullOrWhiteSpace(password))
						zipOutputStream.Password = password;

					var entry = new ZipEntry(entryName)
					{
						DateTime = DateTime.Now
					};

					zipOutputStream.PutNextEntry(entry);
					memoryStream.WriteTo(zipOutputStream);
					zipOutputStream.CloseEntry();
					zipOutputStream.Finish();

					zipOutputStream.Close();
					fileStream.Close();
					memoryStream.Close();
				}
			}
		}
	}

	/// <summary>
	/// Deserializes an object from a JSON file within a specified ZIP file, with optional password protection.
	/// </summary>
	/// <typeparam name="T">The type of the object to deserialize.</typeparam>
	/// <param name="name">The name of the entry in the ZIP file containing the JSON data.</param>
	/// <param name="zip">The file path to the ZIP file.</param>
	/// <param name="password">Optional. The password to access the ZIP file.</param>
	/// <returns>The deserialized object, or null if the object could not be deserialized.</returns>
	public static T? DeserializeFromFileInZip<T>(string name, string zip, string? password = null) where T : class
	{
		if (!File.Exists(zip))
			return null;

		if (string.IsNullOrWhiteSpace(name))
			return null;

		T? obj = default;

		using (var fileStream = new FileStream(zip, FileMode.Open, FileAccess.Read, FileShare.Read))
		{
			using (var zipFile = new ZipFile(fileStream))
			{
				using (var memoryStream = new MemoryStream())
				{
					if (!string.IsNullOrWhiteSpace(password))
						zipFile.Password = password;

					foreach (ZipEntry entry in zipFile)
					{
						if (!entry.IsFile) // Ignore directories
							continue;

						// This compares the full entry name, including any folder,
						// case-sensitively, unlike the XML reader.
						if(!string.Equals(name, entry.Name))
							continue;
							
						// The memory stream is filled only once because the method returns at the
						// first match.
						zipFile.GetInputStream(entry).CopyTo(memoryStream);
						string json = Encoding.UTF8.GetString(memoryStream.ToArray());
						return JsonSerializer.Deserialize<T>(json)!;
					}
				}
			}
		}
			
		// Reached only when no file entry matched, so the result is null.
		return obj;
	}
}
