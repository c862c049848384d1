using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class Localize : MonoBehaviour 
{
    //Language selected
    public Language currentLang;
    
    public StringReader reader;

    //Lists to store the key and the strings on each language
	public List<string> StringKey = new List<string>();
	public List<string> English = new List<string>();
	public List<string> Spanish = new List<string>();


    void Awake()
    {
        currentLang = Language.English;

        // Expects a LanguageScript text asset under Resources, one key,English,Spanish entry per
        // line.
        TextAsset LanguageFile = (TextAsset)Resources.Load("LanguageScript", typeof(TextAsset));

        reader = new StringReader(LanguageFile.text);

        while(reader != null)
        {
            string line = reader.ReadLine();

            if (line == null)
                break;

            //Comma used to set rule to divide the text
            string[] textLines = line.Split(',');

            StringKey.Add(textLines[0]);
            English.Add(textLines[1]);
            Spanish.Add(textLines[2]);

        }

    }

    //This is the localization function ---> Read("ElementKey")
    public string Read(string myKey)
    {
        //Empty string acts as an empty canvas.
        string Word = string.Empty;

        // The loop does not stop at a match, so a repeated key returns its last entry. An unknown
        // key returns an empty string.
        for (int i = 0; i <= StringKey.Count-1 ; i++)
        {
            if(myKey == StringKey[i])
            {
                switch (currentLang) 
			    {
				    case Language.English:
					    Word = English[i];
					    break;

				    case Language.Spanish:
					    Word = Spanish[i];
					    break;
            
			    }
            }
        }

        return Word;
    }

    public enum Language
    {
        English,
        Spanish
    }

}
