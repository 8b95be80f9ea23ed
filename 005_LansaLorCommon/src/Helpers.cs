/*
 * Round-trips objects through XML strings, keeps text and JPEG images in the per-application
 * isolated store, and reads device, OS and theme facts. Serialize and DeSerialize pair with
 * WriteToFile and ReadFile, so an object can be saved as XML text and loaded back with the same
 * type argument. Every storage method opens and disposes its own store handle, so calls share no
 * state and may run in any order. RenameFile is built from ReadImageFile, WriteImageFile and
 * DeleteFile, so a renamed file is re-encoded as JPEG.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Info;
using System.Xml.Serialization;

namespace LansaLor.Common
{
    public static class Helpers
    {
        #region Serialization

        /// <summary>
        /// Writes XML for the declared type T into an in-memory writer and returns its text, which
        /// DeSerialize reads back when given the same T.
        /// </summary>
        public static string Serialize<T>(T objectToSerialize)
        {
            using (StringWriter stringWriter = new StringWriter())
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                xmlSerializer.Serialize(stringWriter, objectToSerialize);
                return stringWriter.ToString();
            }
        }

        /// <summary>
        /// Parses the string as XML for type T and casts the result. Malformed XML or a different
        /// root element makes XmlSerializer throw rather than return a default.
        /// </summary>
        public static T DeSerialize<T>(string xmlToDeserialize)
        {
            using (StringReader stringReader = new StringReader(xmlToDeserialize))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                return (T)xmlSerializer.Deserialize(stringReader);
            }
        }

        #endregion

        #region Isolated Storage

        /// <summary>
        /// OpenOrCreate means a missing path yields an empty string and leaves a new empty file
        /// behind, so FileExists is true after this call.
        /// </summary>
        public static string ReadFile(string filePath)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(filePath, System.IO.FileMode.OpenOrCreate, store))
                {
                    using (StreamReader reader = new StreamReader(stream))
                        return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Checks existence first because opening with OpenOrCreate would otherwise create an empty
        /// file to decode. Returns null when the file is absent.
        /// </summary>
        public static BitmapImage ReadImageFile(string filePath)
        {
            if (FileExists(filePath))
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(filePath, System.IO.FileMode.OpenOrCreate, store))
                    {
                        BitmapImage bitmap = new BitmapImage();
                        bitmap.SetSource(stream);
                        return bitmap;
                    }
                }
            }
            else return null;
        }

        public static bool FileExists(string filePath)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                return store.FileExists(filePath);
            }
        }

        public static void WriteToFile(string filePath, string content)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Deleting first matters because OpenOrCreate does not truncate. Writing shorter
                // text over a longer existing file would otherwise leave the old tail after the
                // new content.
                DeleteFile(filePath);

                using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(filePath, System.IO.FileMode.OpenOrCreate, store))
                {
                    using (StreamWriter writer = new StreamWriter(stream))
                        writer.Write(content);
                }
            }
        }

        public static void WriteImageFile(string filePath, BitmapImage image)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(filePath, System.IO.FileMode.OpenOrCreate, store))
                {
                    WriteableBitmap writeableBitmap = new WriteableBitmap(image);
                    // Encodes at the bitmap's own pixel size with orientation 0 and quality 85 out
                    // of 100, so the saved file is JPEG whatever the source format was.
                    writeableBitmap.SaveJpeg(stream, writeableBitmap.PixelWidth, writeableBitmap.PixelHeight, 0, 85);
                }
            }
        }

        public static void DeleteFile(string filePath)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // If the file exists then delete it
                if (store.FileExists(filePath))
                    store.DeleteFile(filePath);
            }
        }

        /// <summary>
        /// Copies by decoding and re-encoding the image, and removes the old file only after the
        /// new one is written. A missing oldName does nothing.
        /// </summary>
        public static void RenameFile(string oldName, string newName)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // If the file exists then rename it
                if (store.FileExists(oldName))
                {
                    // Read the file
                    BitmapImage image = Helpers.ReadImageFile(oldName);

                    // Write the new file, then delete the old one
                    Helpers.WriteImageFile(newName, image);
                    Helpers.DeleteFile(oldName);
                }
            }
        }

        #endregion

        #region Device Unique ID

        // Returns the LiveID
        static public string LiveId
        {
            get
            {
                string liveID = "";
                // When the ANID property is absent the value is null, and the result stays an
                // empty string.
                object anid = UserExtendedProperties.GetValue("ANID");

                if (anid != null)
                {
                    // Takes 32 characters starting at index 2. A value shorter than 34 characters
                    // makes Substring throw ArgumentOutOfRangeException.
                    liveID = anid.ToString().Substring(2, 32);
                }

                return liveID;
            }
        }

        public static string OSVersion
        {
            get
            {
                Version osVersion = Environment.OSVersion.Version;
                // Keeps only Major, Minor and Build and drops Revision, so the text always has
                // three dot-separated parts.
                return string.Format("{0}.{1}.{2}", osVersion.Major, osVersion.Minor, osVersion.Build);
            }
        }

        #endregion

        #region Visual

        /// <summary>
        /// Compares the background colour's ToString form with opaque black in #AARRGGBB notation,
        /// so any other background counts as not dark.
        /// </summary>
        public static bool IsDarkTheme
        {
            get
            {
                // PhoneForegroundColor=White / Black
                // PhoneBackgroundColor=Black / White
                return Application.Current.Resources["PhoneBackgroundColor"].ToString() == "#FF000000";
            }
        }

        #endregion
    }
}
