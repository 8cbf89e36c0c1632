/*
 * Loads localized messages from XML by merging a built-in resource with an external file of the
 * same name. It serves them by file id, message id and the language chosen in GlobalSettings.
 * CheckMessage lazily creates and loads each file entry once into the static cache, and GetMessage
 * reads from that cache. When the current language has no entry, GetMessage falls back to the
 * message's default text. GetCultureInfo keeps a CultureInfo for the same language index.
 */
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

using System;


public class LanguageManager
{
    public enum tokenStatus
    {
        tokenFound,
        noFileFound,
        noTokenFound
    }

    [Serializable]
    protected class LanguageFile
    {
        public class LanguageMessage
        {
            public string defaultMessage = string.Empty;
            public Dictionary<string, string> messageByLang = new Dictionary<string, string>();
        }

        public bool isLoaded = false;

        public string name = string.Empty;
        public Dictionary<string, LanguageMessage> messages = new Dictionary<string, LanguageMessage>();

        public LanguageFile(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// Static cache keyed by file id; each entry is loaded once and shared by all callers.
    /// </summary>
    static Dictionary<string, LanguageFile> files = new Dictionary<string, LanguageFile>();

    /// <summary>
    /// The names must match the type attribute values in the XML, because GetMessage turns the
    /// language index into a key with ToString. The numbers are the GlobalSettings.languageIndex
    /// values.
    /// </summary>
    private enum LanguageType
        {
            EN = 0,
            PT = 1,
            ES = 2,
            PT_PT = 3
        }

    static CultureInfo currentCulture = CultureInfo.InvariantCulture;
    /// <summary>
    /// Index-aligned with LanguageType: index 1 is PT and is shown with the pt-BR culture.
    /// </summary>
    static string[] cultureNames = { "en", "pt-BR", "es", "pt-PT" };

    /// <summary>
    /// Builds file.messages from two sources, reading the built-in text asset first and then the
    /// external XML. Messages are kept as XML nodes by id until both are read, so duplicates can be
    /// settled by version before any text is parsed.
    /// </summary>
    private static void DoLoadFile(LanguageFile file, string folder)
    {
        string fileText;
        //Put previous message into dictionary
        Dictionary<string, XmlNode> oldMessages = new Dictionary<string, XmlNode>();
        // Stays -1 when the built-in file has no v attribute, so an external file, whose default
        // is 0, outranks it.
        int oldXmlVersion = -1;

        //Load old messages
        TextAsset tempText = ZalreviaResources.Load<TextAsset>(folder + "/" + file.name);

        if (tempText != null)
        {
            fileText = tempText.text;
            
            //Create xml doc
            XmlDocument myDoc = new XmlDocument();
            myDoc.LoadXml(fileText);

            //Check xml version
            if (myDoc.DocumentElement.Attributes["v"] != null)
            {
                // A non-numeric v makes int.Parse throw, which ends the load before isLoaded is
                // set.
                oldXmlVersion = int.Parse(myDoc.DocumentElement.Attributes["v"].Value);
            }
            
            //Load all messages
            XmlNodeList tokenNodes = myDoc.GetElementsByTagName("message");
            foreach (XmlNode curMessageTag in tokenNodes)
            {
                if (curMessageTag.Attributes["id"] != null)
                {
                    // Within the built-in file the first message with a given id wins; later
                    // repeats are logged and dropped. Message tags without an id are ignored.
                    if (oldMessages.ContainsKey(curMessageTag.Attributes["id"].Value))
                    {
                        Debug.LogWarning("Repeated Node Id " + curMessageTag.Attributes["id"].Value + " on file " + file.name);
                        continue;
                    }
                    else
                    {
                        oldMessages.Add(curMessageTag.Attributes["id"].Value, curMessageTag);
                    }
                }
            }
        }

        //Load external dictionary
        fileText = FileHandler.ReadExtFile(folder + "/" + file.name + ".xml");
        // Defaults to 0, not -1, when the v attribute is absent. An empty string from ReadExtFile
        // means no external file was read, and the built-in messages are then used alone.
        int xmlVersion = 0;

        //Only continue if file is found
        if (fileText.Length > 0)
        {
            //Create document
            XmlDocument myDoc = new XmlDocument();
            myDoc.LoadXml(fileText);

            //Check xml version
            if (myDoc.DocumentElement.Attributes["v"] != null)
            {
                xmlVersion = int.Parse(myDoc.DocumentElement.Attributes["v"].Value);
            }


            //Create message dictionary and add messages to file
            XmlNodeList tokenNodes = myDoc.GetElementsByTagName("message");

            foreach (XmlNode curMessageTag in tokenNodes)
            {
                if (curMessageTag.Attributes["id"] != null)
                {
                    string messageId = curMessageTag.Attributes["id"].Value;

                    if (oldMessages.ContainsKey(messageId))
                    {//Check if there is double message
                        // The external node replaces the built-in one only when its v is strictly
                        // higher. Built-in v=3 with external v=5 takes the external text, while
                        // equal versions keep the built-in one. Because the test compares against
                        // the built-in version, a repeated id inside the external file also
                        // replaces its earlier copy when the external version is higher.
                        if (oldXmlVersion < xmlVersion)
                        {
                            oldMessages[messageId] = curMessageTag;
                        }
                    }
                    else
                    {//Add to previous message collection
                        // Ids that appear only in the external file are added whatever the
                        // versions.
                        oldMessages.Add(messageId, curMessageTag);
                    }
                }
            }
            
        }


        //Turn the merged dictionary into the actual dictionary used
        foreach (XmlNode curMessageTag in oldMessages.Values)
        {
            //Create message and messageid strings
            LanguageFile.LanguageMessage languageMessage = new LanguageFile.LanguageMessage();
            string curMessageId = curMessageTag.Attributes["id"].Value;

            XmlNodeList languages = curMessageTag.ChildNodes;

            //Parse tags in token
            for (int i = 0; i < languages.Count; i++)
            {
                // Only language children count. Each typed child fills its slot once, so the first
                // PT, EN, ES or PT_PT child wins, and other type values are ignored.
                if (languages[i].LocalName == "language")
                {
                    //Check if the global message
                    if (languages[i].Attributes["type"] != null)
                    {
                        if (languages[i].Attributes["type"].Value == "PT")
                        {
                            if (!languageMessage.messageByLang.ContainsKey("PT"))
                            {
                                languageMessage.messageByLang.Add("PT", languages[i].InnerText);
                            }
                        }
                        else if (languages[i].Attributes["type"].Value == "EN")
                        {
                            if (!languageMessage.messageByLang.ContainsKey("EN"))
                            {
                                languageMessage.messageByLang.Add("EN", languages[i].InnerText);
                            }
                        }
                        else if (languages[i].Attributes["type"].Value == "ES")
                        {
                            if (!languageMessage.messageByLang.ContainsKey("ES"))
                            {
                                languageMessage.messageByLang.Add("ES", languages[i].InnerText);
                            }
                        }
                        else if(languages[i].Attributes["type"].Value == "PT_PT")
                        {
                            if (!languageMessage.messageByLang.ContainsKey("PT_PT"))
                            {
                                languageMessage.messageByLang.Add("PT_PT", languages[i].InnerText);
                            }
                        }
                    }
                    else
                    {
                        // An untyped language child sets the default; with several untyped
                        // children, the last one read wins.
                        languageMessage.defaultMessage = languages[i].InnerText;
                    }
                }
            }

            // With no untyped child, EN stands in, else the first stored language.
            if (languageMessage.defaultMessage == null || languageMessage.defaultMessage == string.Empty)
            {
                if (languageMessage.messageByLang.ContainsKey("EN"))
                {
                    languageMessage.defaultMessage = languageMessage.messageByLang["EN"];
                }
                else
                {
                    foreach (KeyValuePair<string, string> kvp in languageMessage.messageByLang)
                    {
                        languageMessage.defaultMessage = kvp.Value;
                        break;
                    }
                }
            }

            // Logs a repeated id and keeps the first entry; messages with an empty id are not
            // stored.
            if (file.messages.ContainsKey(curMessageId))
            {
                Debug.LogError("The following id is repeating itself in file: " + curMessageId);
            }

            if (curMessageId != null && curMessageId != string.Empty && !file.messages.ContainsKey(curMessageId))
            {
                file.messages.Add(curMessageId, languageMessage);
            }
        }

        // This is set even when neither source yielded anything, so a missing file is not retried
        // and every lookup in it reports noTokenFound.
        file.isLoaded = true;
    }

    /// <summary>
    /// Creates the cache entry for an unknown fileId and loads it on first use. folderPath matters
    /// only on that first load; later calls with another folder read the cached messages.
    /// </summary>
    public static tokenStatus CheckMessage(string fileId, string messageId, string folderPath = "Translation")
    {
        if (!files.ContainsKey(fileId))
        {
            files.Add(fileId, new LanguageFile(fileId));
        }

        if (files.ContainsKey(fileId))
        {
            if (!files[fileId].isLoaded)
            {
                DoLoadFile(files[fileId], folderPath);
            }

            if (files[fileId].messages.ContainsKey(messageId))
            {
                return tokenStatus.tokenFound;
            }
            else
            {
                return tokenStatus.noTokenFound;
            }
        }
        return tokenStatus.noFileFound;
    }

    public static string GetMessage(string fileId, string messageId, string folderPath = "Translation")
    {
        tokenStatus statusOfToken = CheckMessage(fileId, messageId, folderPath);

        if (statusOfToken == tokenStatus.tokenFound)
        {
            // The language index is cast to LanguageType and named, so index 3 gives the key
            // PT_PT, which matches the XML type attribute. A message lacking that language falls
            // back to its default text.
            string lang = ((LanguageType)GlobalSettings.languageIndex).ToString();

            if (files[fileId].messages[messageId].messageByLang.ContainsKey(lang))
            {
                return files[fileId].messages[messageId].messageByLang[lang];
            }
            else
            {
                return files[fileId].messages[messageId].defaultMessage;
            }
        }

        // Unknown ids give an empty string rather than the id itself.
        return string.Empty;
    }

    /// <summary>
    /// Looks up the message in the file named Default under the Translation folder.
    /// </summary>
    public static string GetMessage(string messageId)
    {
        return GetMessage("Default", messageId);
    }

    /// <summary>
    /// Rebuilds the culture when none exists or its Name differs from the name for the current
    /// language index. The starting InvariantCulture has an empty Name, so the first call always
    /// builds one. languageIndex must be 0 to 3 to index cultureNames.
    /// </summary>
    public static CultureInfo GetCultureInfo()
    {
        if (currentCulture == null)
        {
            UpdateCulture();
        }
        else if (currentCulture.Name != cultureNames[GlobalSettings.languageIndex])
        {
            UpdateCulture();
        }

        return currentCulture;
    }

    private static void UpdateCulture()
    {
        currentCulture = CultureInfo.CreateSpecificCulture(cultureNames[GlobalSettings.languageIndex]);
    }

    /// <summary>
    /// Returns the built-in text asset as is, with no external merge and no XML parsing; the result
    /// is empty when the asset is missing.
    /// </summary>
    public static string GetRawData(string fileName, string folderPath = "Translation")
    {
        TextAsset tRes = ZalreviaResources.Load<TextAsset>(folderPath + "/" + fileName);
        if (tRes != null)
        {
            return tRes.text;
        }
        else
        {
            return string.Empty;
        }
    }
}
