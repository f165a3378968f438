using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

/// <summary>
/// This script simulates a printer dispensing a sheet of paper with the specified text even if the object attached does not have a text component.
/// </summary>
public class RetroPrinterScript : MonoBehaviour
{
	/// <summary>
	/// Reference to the AudioSource component of the GameObject.
	/// </summary>
	AudioSource Audio;
	
	/// <summary>
	/// What is added at the end of the main text, triggered at runtime when the cursor blinks.
	/// </summary>
	string textCursor;
	
	/// <summary>
	/// It is the text copied in the text property of the text component attached.
	/// </summary>
	string mainText = string.Empty;
	
	/// <summary>
	/// This text that is added at the end of the main text to properly close any tags. This is used for any tags that enclose text internally, like <color></color> tags for instance.
	/// </summary>
	string closingTags = string.Empty;

	/// <summary>
	/// The script will only update the text as long as this is true. If you want to stop the script from updating it automatically, setting this value to false will suffice.
	/// </summary>
	bool running;
	
	/// <summary>
	/// This flag indicates the script has finished updating the text, it is automatically set to true when that's the case, but you can override it if you want whenever you want.
	/// </summary>
	bool finished;
	
	/// <summary>
	/// It is the name of the text component in use. It is usually set at the Start function. 
	/// </summary>
	Component textComponent;
	
	/// <summary>
	/// This is the name of the property in the text component that accepts the written text, for most cases this will be "text".
	/// </summary>
	PropertyInfo textProperty;
	
	/// <summary>
	/// The text will be displayed on this object's text component.
	/// </summary>
	public GameObject ObjectToUpdate;
	
	/// <summary>
	/// Amount of time the script will pause after printing a whole line. After that time, the printing of the next line starts.
	/// </summary>
	public float EndLineWait;

	/// <summary>
	/// The variable used to randomize the pitch sound in order to get some variation when pressing down keys.
	/// </summary>
	public float AudioPitchVariation;

	/// <summary>
	/// List of sound clips to play randomly when a key is pressed.
	/// </summary>
	public List<AudioSource> Sounds;

	/// <summary>
	/// The maximum number of lines to keep on display. 0 means fill in the screen and after that has been reached shift by one up each time a new line is about to be added.
	/// </summary>
	public int MaxLines;

	/// <summary>
	/// The variation of the cursor. The default one is █, but you can set another one if you like.
	/// </summary>
	public string CursorCharacter = " █";
	
	/// <summary>
	/// For alternating the cursor, these are both variations to be shown during runtime.
	/// </summary>
	public string AlternateCursorCharacter = " _";
	
	/// <summary>
	/// The time between changes in cursor appearance when the cursor alternating feature is turned on.
	/// </summary>
	public float alternateCursorInterval = 0.5f;
	
	/// <summary>
	/// The interval of time between each character is printed.
	/// </summary>
	public float LetterInterval = 0.1f;
	
	/// <summary>
	/// Determines if the whole sound clip should be played or only up to that letter. Useful for shorter letters.
	/// </summary>
	public bool playFullSound = true;
	
	/// <summary>
	/// Turning it on will add typing sound to spaces and white lines. Turned off no typing sound will be played for them.
	/// </summary>
	public bool playSoundOnEmptyLines = true;
	
	/// <summary>
	/// Blinking cursor on or off
	/// </summary>
	public bool alternateCursor = true;
	
	/// <summary>
	/// Tells whether the printing will start at Start or you need to trigger the Run method externally.
	/// </summary>
	public bool runOnStart = true;
	
	/// <summary>
	/// This is the text to be printed.
	/// </summary>
	public List<string> FullText;
	
	/// <summary>
	/// Instead of passing a list of strings for the FullText field, you can drag a text file with as many lines as you want and FullText will be filled with it.
	/// </summary>
	public TextAsset textAsset;
	
	/// <summary>
	/// The number of characters per line. Useful if you don't want the text to run out of the background.
	/// </summary>
	public int charactersPerLine = 40;

	/// <summary>
	/// Tells whether any given line of text should be split in smaller lines in case the lenght of it passes the charactersPerLine value.
	/// </summary>
	public bool lineWrap;

	/// <summary>
	/// This is a read only value that indicates whether the script is running. Useful if to call the Run method only when needed.
	/// </summary>
	public bool IsRunning
	{
		get {return running;}
	}
	
	/// <summary>
	/// This is a read only value to know whether the script has finished updating the last line printed.
	/// </summary>
	public bool IsPrintingFinished
	{
		get {return finished;}
	}
	
	/// <summary>
	/// This is where the magic starts. It is a Unity internal method that is run usually before any Update call. The variable runOnStart defines whether this method also triggers the Run method.
	/// </summary>
	void Start()
	{
		Init();
		if (runOnStart)
			Run ();
	}

	void Update () {}

	//Here all basic values are set
	public void Init()
	{
		textCursor = CursorCharacter;
		Audio = this.gameObject.GetComponent(typeof(AudioSource)) as AudioSource;
		// TextComponentType names the component by string; if none matches, the next line fails.
		textComponent = ObjectToUpdate.GetComponent(TextComponentType);
		textProperty = textComponent.GetType().GetProperty(TextPropertyName);
		
		if (textAsset!= null)
		{
			// Accepts Windows, old Mac and Unix line endings; a trailing newline yields a final
			// empty line.
			FullText = Regex.Split(textAsset.text, "\r\n|\r|\n").ToList<string>();
			if (lineWrap) FullText = WrapText(FullText);
		}
		
		StartCoroutine(ChangeCursor());	
	}
	
	/// <summary>
	/// The name of the component to be expected by the script in order to update the text. By default on Unity the most commonly used ones are Text and TextMesh.
	/// </summary>
	public string TextComponentType=string.Empty; 
	
	/// <summary>
	/// This is the name of the property to use from the component attached. Usually it is simply "text".
	/// </summary>
	public string TextPropertyName = "text";
	
	/// <summary>
	/// Simple coroutine to alternate the texture of the cursor and have a blinking cursor.
	/// </summary>
	IEnumerator ChangeCursor()
	{
		// Reads alternateCursor each loop, so disabling it ends the coroutine after the current
		// wait.
		while (alternateCursor)
		{
			if (textCursor == CursorCharacter)
				textCursor = AlternateCursorCharacter;
			else 
				textCursor = CursorCharacter;
			
			UpdateProperty();
			
			yield return new WaitForSeconds (alternateCursorInterval);
		}
	}
	
	/// <summary>
	/// Main coroutine that prints the text.
	/// </summary>
	IEnumerator UpdateText()
	{
		foreach (string line in FullText)
		{
			if(!running)
			    yield break;
			
			yield return StartCoroutine(UpdateLine(line));
		}
		running = false;
		finished = true;
		// Needs a HudDialogController in a parent; finishing the text advances the dialogue.
		GetComponentInParent<HudDialogController>().SkipReplica();
	}
	
	/// <summary>
	/// Splits the main text by lines and, if the amount of lines is bigger than MaxLines, it will keep the last line in spot and shift up the remaining lines
	/// </summary>
	void TrimMainText()
	{
		// A trailing newline counts as an empty last line, so it takes one of the MaxLines slots.
		string[] lines = Regex.Split(mainText, "\r\n|\r|\n");
		if (lines.Length > MaxLines && MaxLines > 0)
		{
			// E.g. 7 lines with MaxLines 5 skips the oldest 2.
			int linesToSkip = lines.Length - MaxLines;
			lines = lines.Skip(linesToSkip).ToArray();
			mainText = string.Join("\n", lines);
			UpdateProperty();
		}
	}
	
	/// <summary>
	/// Coroutine that prints each line
	/// </summary>
	IEnumerator UpdateLine(string line)
	{
		if(!running)
               yield break;
		
		// Trimming before the new line keeps at most MaxLines, plus the one about to be added.
		TrimMainText();
		
        if (string.IsNullOrEmpty(line)) // This is an empty line, thus it must only add a new line.
        {
            mainText += "\n";
			yield return new WaitForSeconds (EndLineWait);
        }
        else //It has something to print, let's work!
        {
		    string currentTag = string.Empty; //this is the tag that is being currently read
		    int characters = 0;
		    
			//For each character in the line
			for (int i=0; i<line.Length; i++)
		    {
				if(!running)
					yield break;
			    // A stray '>' outside a tag is still sent to ManageTag as a one-character tag.
			    if (line[i] == '<') //It is the beginning of a new tag
			    {
				    currentTag += line[i];
			    }
				else if (line[i] == '>') //Finished reading the tag, let's trigger it
			    {
				    currentTag += line[i];
				
				    yield return StartCoroutine(ManageTag (currentTag)); //Manage it and trigger it
				
				    currentTag = string.Empty; //reinitialize it so we can use it for the next one
			    }
			    else if (!string.IsNullOrEmpty(currentTag)) //we are reading a tag, let's keep adding characters to it until it is finished
			    {
				    currentTag += line[i];
			    }
			    else //It is a regular character, let's print it
			    {	
				    characters ++;
				    mainText += line[i];
				    // Spaces are silent only when playSoundOnEmptyLines is off; all other
				    // characters play a sound.
				    if (line[i] == ' ' && !playSoundOnEmptyLines)
				    {}
					else
				    {PlaySound();}
					
				    // Only visible characters wait; tags take no print time unless they wait
				    // themselves.
				    yield return new WaitForSeconds(LetterInterval);
			    }
				
			    UpdateProperty();
		    }
         
	        //Wait until the next line gets printed
	        yield return new WaitForSeconds (EndLineWait);
	
	        //If this wasn't the last line, add a new one to separate the next's one
	        if (FullText.IndexOf(line) != FullText.Count()-1) 
		        mainText += "\n";
        }

        UpdateProperty();
    }

	/// <summary>
	/// Manages all the uses of the tags.
	/// </summary>
	IEnumerator ManageTag(string tag) //Only usable for tags within a line and the type described below. See template information in the documentation for more details.
    {
	    //This is an ending tag. You can either have </color> or </b>, the main part is always "</" then what to end after. So we just print the tag.
	    if (tag.Contains("</")) 
	    {
		    mainText += tag;
		    closingTags = closingTags.Replace(tag, string.Empty);//we remove it so it does not get added in the end
	    }
	    else if (tag.Contains("<color="))//testing if it is a color tag opening
	    {
		    mainText += tag;
		
		    // Prepended so nested tags close innermost first, e.g. "</size></color>".
		    closingTags = "</color>" + closingTags;
	    }
	    else if (tag.Contains("<size="))
	    {
		    mainText += tag;
		
		    closingTags = "</size>" + closingTags;
	    }
	    else if (tag.Contains("<wait="))
	    {
		    // Self-closing form "<wait=1.5/>"; a value that fails to parse waits 0.
		    string durationString = tag.Replace("<wait=",string.Empty).Replace("/>",string.Empty);
		
		    float duration = 0;
		    float.TryParse(durationString, out duration);
		
		    yield return new WaitForSeconds(duration);
	    }
	    else if (tag.Contains("<skip="))
	    {
		    string charactersToSkipString = tag.Replace("<skip=",string.Empty).Replace("/>",string.Empty);
		
		    int charactersToSkip = 0;
		    int.TryParse(charactersToSkipString, out charactersToSkip);
		    for (int x = 0; x < charactersToSkip; x++)
		    {
			    mainText += " ";
		    }
	    }
	    else if (tag.Contains("<backspace="))
	    {
		    string amountToDeleteString = tag.Replace("<backspace=",string.Empty).Replace("/>",string.Empty);
		
		    int amountToDelete = 0;
		    int.TryParse(amountToDeleteString, out amountToDelete);
		
		    for (int x = 0; x < amountToDelete; x++)
		    {
			    if (mainText.Count() > 0)
			    {
				    mainText = mainText.Remove( mainText.Count() -1);
				    PlaySound();
				    UpdateProperty();
				
				    yield return new WaitForSeconds(LetterInterval);
			    }
			    else
				    x = amountToDelete; //exit
		    }
	    }
	    else if (tag.Contains("<clear="))
	    {
		    var amountToClearString = tag.Replace("<clear=",string.Empty).Replace("/>",string.Empty);
		    if (amountToClearString == "all")
			    mainText = string.Empty;
		    else
		    {
			    int amountToClear = 0;
			    int.TryParse(amountToClearString, out amountToClear);
			    // Removes the last N characters, tags included; N at or above the length clears
			    // everything.
			    if (mainText.Count() > amountToClear)
				    mainText = mainText.Remove( mainText.Count() - amountToClear);
			    else
				    mainText = string.Empty;
		    }
	    }
	    else if (tag.Contains("<interval="))
	    {
		    string newIntervalString = tag.Replace("<interval=",string.Empty).Replace("/>",string.Empty);

		    float newInterval = 0;
		    float.TryParse(newIntervalString, out newInterval);
		    // Affects all following characters, in this and later lines, until the next interval
		    // tag.
		    LetterInterval = newInterval;
	    }
	    else if (tag.Contains("<print="))
	    {
		    string stringToPrint = tag.Replace("<print=", string.Empty).Replace("/>",string.Empty);
		
		    mainText += stringToPrint;
		    PlaySound();
		
		    UpdateProperty();
		    yield return new WaitForSeconds(LetterInterval);
	    }
	    else if (tag.Contains("<setcursor="))
	    {
		    string newCursor = tag.Replace("<setcursor=",string.Empty).Replace("/>",string.Empty);
		    // Takes effect on the next blink, since textCursor is not changed here.
		    CursorCharacter = newCursor;
	    }
	    else if (tag.Contains("<setaltcursor="))
	    {
		    string newCursor = tag.Replace("<setaltcursor=",string.Empty).Replace("/>",string.Empty);
		    AlternateCursorCharacter = newCursor;
	    }
	    else if (tag.Contains("/>")) //this is a closed tag so there's no need to close it in the end
	    {
		    mainText += tag;
	    }
	    else //This is a regular tag, it gets open, thus it must be closed in the end
	    {
		    mainText += tag;
		    //we add the closing tag to the closingTags and we use the replace method to get it open in the beginning.
		    closingTags = tag.Replace("<","</") + closingTags;
	    }

	    UpdateProperty();
    }

	/// <summary>
	/// Spits the text by character amount (given a characters per line variable).
	/// </summary>
	List<string> WrapText(List<string> sourceText)
	{
		// Splits lines longer than charactersPerLine, closing open tags at each cut and reopening
		// them on the next line.
		List<string> returnList = new List<string>();
		
		string currentLine = string.Empty;
		
		foreach (string line in sourceText)
		{
			if (string.IsNullOrEmpty(line))
			{
				// Empty lines are not emitted alone; the newline is carried into the start of the
				// next output line.
				currentLine  += "\n";
				continue;
			}
			
			string currentTag = string.Empty;
			List<string> openTags = new List<string>();
			int currentChar = 0;
			
			for (int i=0; i<line.Length; i++)
			{
				if (line[i] == '<') //It is the beginning of a new tag
				{
					currentTag += line[i];
				}
				else if (line[i] == '>') //Finished reading the tag, let's trigger it
				{
					currentTag += line[i];
					
					//We populate our line with the regular text until we reach spaces again
					currentLine += currentTag;
					if (currentTag.Contains("<color=") 
					    || currentTag.Contains("<i>") 
					    || currentTag.Contains("<b>") 
					    || currentTag.Contains("<size="))
					{
						openTags.Add(currentTag);
					}
					else if (currentTag.Contains("</color>"))
						openTags.Remove (openTags.LastOrDefault(r => r.Contains("<color=")));
					else if (currentTag.Contains("</b>"))
						openTags.Remove (openTags.LastOrDefault(r => r.Contains("<b>")));
					else if (currentTag.Contains("</i>"))
						openTags.Remove (openTags.LastOrDefault(r => r.Contains("<i>")));
					else if (currentTag.Contains("</size>"))
						openTags.Remove (openTags.LastOrDefault(r => r.Contains("<size=")));
					
					currentTag = string.Empty;
					
				}
				else if (!string.IsNullOrEmpty(currentTag)) //we are reading a tag, let's keep adding characters to it until it is finished
				{
					currentTag += line[i];
				}
				else //It is a regular character, let's add it to the line, then check if we have reached the limit. If so, cut the line and add it to the right list.
				{	
					currentChar ++;
					currentLine += line[i];
					//Here is where we do all the checkings to cap our line and append tags. Each test is necessary!
					if (currentChar % charactersPerLine == 0)
					{
					
						//When the line gets clipped we need to properly close all open tags and add the character closing them. This is what closingTags is for. We add it then empty it to start over
						
						if (string.IsNullOrEmpty(line[i].ToString()) || string.IsNullOrEmpty(line[i - 1].ToString())) //The space is actually the last character of the line
						{
							currentLine = AddClosingTags(openTags, currentLine); 
							returnList.Add (currentLine);
							currentLine = string.Empty;
							if (openTags.Count() > 0)
								currentLine += string.Join(string.Empty, openTags.ToArray());
						}
						else
						{
							// Splits on spaces only, so newlines carried from empty lines stay.
							var amountLine = currentLine.Split (' ').ToList ();
							if (amountLine.Count() <= 1) //This is the case of a word that is longer than the amount of lines
							{
								currentLine = AddClosingTags(openTags, currentLine); //Since this is only a word, it may have tags in it. We add the character then empty it to start over
								returnList.Add (currentLine);
								currentLine = string.Empty;
								if (openTags.Count() > 0)
									currentLine += string.Join(string.Empty, openTags.ToArray());
							}
							else //currentChar has already being added to currentLine so we take it out, cut the line, and add it to the full list
							{
								string tocontinue = amountLine.Last ();
								amountLine.RemoveAt(amountLine.Count - 1);
								// Moves the last partial word to the next line and joins the rest
								// with single spaces.
								returnList.Add (AddClosingTags(openTags, string.Join(" ", amountLine.ToArray ())));
								currentLine = string.Empty;
								if (openTags.Count() > 0)
									currentLine += string.Join(string.Empty, openTags.ToArray());
								currentLine += tocontinue;
							}
						}
					}
				}
			}
			//We make sure we properly close all the remaining tags and we add that line to the list to finish the wrapping
			currentLine = AddClosingTags(openTags, currentLine);
			returnList.Add(currentLine);
			currentLine = string.Empty;
		}
		
		return returnList;
	}
	
	/// <summary>
	///Method called to properly add closing tags to any line, useful for the WrapText method.
	/// </summary>
	string AddClosingTags(List<string> openTags, string line)
	{
		// A copy: Reverse must not reorder the caller's openTags, which the caller then uses to
		// reopen tags.
		var tags = new List<string>(openTags);
		tags.Reverse();
		foreach (string tag in tags)
		{
			if (tag.Contains("<color="))
				line += "</color>";
			else if (tag.Contains("<b>"))
				line += "</b>";
			else if (tag.Contains("<i>"))
				line += "</i>";
			else if (tag.Contains("<size="))
				line += "</size>";
		}
		
		return line;
	}
	
	/// <summary>
	/// Plays the necessary sound.
	/// </summary>
	void PlaySound()
	{
		if (Audio != null)
		{
			if (!playFullSound || !Audio.isPlaying)
			{
				// E.g. variation 0.1 gives a pitch between 0.9 and 1.1.
				Audio.pitch = Random.Range(1.0f - AudioPitchVariation, 1.0f + AudioPitchVariation); 
				Audio.Play();
			}
		}
	}
	
	/// <summary>
	/// This method starts the script printing the text.
	/// </summary>
	public void Run()
	{
		// Calling again while running is ignored.
		if (!running)
		{
			running = true;
			StartCoroutine(UpdateText());
		}
	}

	/// <summary>
	/// This method stops the script printing the text.
	/// </summary>
	public void Stop()
	{
		running = false;
		// Also stops the cursor blink; SetText restarts it.
		StopAllCoroutines();
	}
	
	/// <summary>
	/// This method allows to turn the alternate cursor on at runtime. Relates to the alternateCursor variable.
	/// </summary>
	public void EnableAlternateCursor()
	{
		alternateCursor=true;
	}
	
	/// <summary>
	/// This method allows to turn the alternate cursor off at runtime. Relates to the alternateCursor variable.
	/// </summary>
	public void DisableAlternateCursor()
	{
		alternateCursor = false;
		textCursor = CursorCharacter;
	}
	
	/// <summary>
	/// Clears the main text so it is empty.
	/// </summary>    
	void Clear()
	{
		mainText = string.Empty;
	}
	
	/// <summary>
	/// This method receives a text, resets the printer, and sets it to run once this method is called.
	/// </summary>
	public void SetText(string text)
	{
		// The order matters: stopping first keeps old coroutines from writing into the text that
		// was just cleared.
		Stop ();
		Clear();
		closingTags = string.Empty;
		
		FullText = Regex.Split(text, "\r\n|\r|\n").ToList<string>();
		if (lineWrap) FullText = WrapText(FullText);
		
		StartCoroutine(ChangeCursor());	
		Run ();
	}
	
	/// <summary>
	/// Updates the property in the text component.
	/// </summary>
	void UpdateProperty()
	{
		// Open tags are closed after the text so rich text stays valid mid-print; the cursor comes
		// last.
		textProperty.SetValue(textComponent, string.Format("{0}{1}{2}",mainText,closingTags,textCursor), null);
	}        
}
