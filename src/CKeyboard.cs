/*
 * Turns raw Unity GUI key-down events into an editable string, mapping each key by hand to its
 * character on a US keyboard layout, with Shift choosing the upper symbol or the capital letter.
 * The owner calls Update while a GUI event is current. Typed characters go through the _Text
 * setter, which enforces the maxChar limit, while Backspace and the Text property write strText
 * directly. Keys are captured only when no GUI control holds keyboard focus, and Return releases
 * any focus a control holds. A separate list of special characters is built at construction and
 * exposed to callers.
 */
using UnityEngine;
using System.Collections.Generic;

public class CKeyboard
{
	/// <summary>
	/// The _Text setter checks this limit; at its default of 0 no character can be appended until
	/// MaxCHARACHTER is set to a positive value.
	/// </summary>
	int maxChar = 0;

	/// <summary>
	/// Filled once by MakeSpecialString in the constructor; holds ASCII punctuation plus several
	/// full-width and symbol characters.
	/// </summary>
	List<char> mListSpecialLetter = new List<char>();
	/// <summary>
	/// The typed text; it starts empty so the Length checks in Update and _Text never see null
	/// unless Text is set to null.
	/// </summary>
	string strText = string.Empty;

	/// <summary>
	/// Builds the special character list so ListSpecialLetter is populated as soon as the object
	/// exists.
	/// </summary>
	public CKeyboard()
	{
		MakeSpecialString();
	}


	private void Start()
	{
	}
	/// <summary>
	/// Event.current is only set while Unity processes a GUI event, so this must be called from
	/// that context; each call handles one key-down event.
	/// </summary>
	public void Update()
	{
		// Mouse, repaint, layout and key-up events stop here, so each key press is handled once
		// rather than on every GUI pass.
		if (Event.current.type != EventType.keyDown)
		{
			return;
		}

		// keyboardControl 0 means no IMGUI text field or control has focus, so typed keys belong
		// to this buffer instead of a focused field.
		if (GUIUtility.keyboardControl == 0 &&
			 Event.current.isKey)
		{
			switch (Event.current.keyCode)
			{
				case KeyCode.Backspace:
					// Guards against removing from an empty string; deletion bypasses the _Text
					// limit and writes strText directly.
					if (0 < strText.Length)
					{
						strText = strText.Remove(strText.Length - 1, 1);
					}
					break;
				// Keys whose case only breaks, such as Tab, Return, Escape and Space, leave the
				// text unchanged; symbols like '!' come instead from Shift on the digit keys
				// below.
				case KeyCode.Tab:
					break;
				case KeyCode.Clear:
					break;
				case KeyCode.Return:
					break;
				case KeyCode.Pause:
					break;
				case KeyCode.Escape:
					break;
				case KeyCode.Space:
					break;
				case KeyCode.Exclaim:
					break;
				case KeyCode.DoubleQuote:
					break;
				case KeyCode.Hash:
					break;
				case KeyCode.Dollar:
					break;
				case KeyCode.Ampersand:
					break;
				case KeyCode.Quote:
					{
						// Shift selects the upper character of the key, so with Shift the Quote
						// key appends a double quote and without it a single quote.
						if (Event.current.shift == true)
						{
							_Text += '"';
						}
						else
						{
							_Text += "'";
						}
					}
					break;
				case KeyCode.LeftParen:
					break;
				case KeyCode.RightParen:
					break;
				case KeyCode.Asterisk:
					break;
				case KeyCode.Plus:
					break;
				case KeyCode.Comma:
					{
						if (Event.current.shift == true)
						{
							_Text += '<';
						}
						else
						{
							_Text += ',';
						}
					}
					break;
				case KeyCode.Minus:
					{
						if (Event.current.shift == true)
						{
							_Text += '_';
						}
						else
						{
							_Text += '-';
						}
					}
					break;
				case KeyCode.Period:
					{
						if (Event.current.shift == true)
						{
							_Text += '>';
						}
						else
						{
							_Text += '.';
						}
					}
					break;
				case KeyCode.Slash:
					{
						if (Event.current.shift == true)
						{
							_Text += '?';
						}
						else
						{
							_Text += '/';
						}
					}
					break;
				// The digit row maps Shift to the symbol printed above each digit on a US layout,
				// so Shift+0 gives ')' and Shift+1 gives '!'.
				case KeyCode.Alpha0:
					{
						if (Event.current.shift == true)
						{
							_Text += ')';
						}
						else
						{
							_Text += '0';
						}
					}
					break;
				case KeyCode.Alpha1:
					{
						if (Event.current.shift == true)
						{
							_Text += '!';
						}
						else
						{
							_Text += '1';
						}
					}
					break;
				case KeyCode.Alpha2:
					{
						if (Event.current.shift == true)
						{
							_Text += '@';
						}
						else
						{
							_Text += '2';
						}
					}
					break;
				case KeyCode.Alpha3:
					{
						if (Event.current.shift == true)
						{
							_Text += '#';
						}
						else
						{
							_Text += '3';
						}
					}
					break;
				case KeyCode.Alpha4:
					{
						if (Event.current.shift == true)
						{
							_Text += '$';
						}
						else
						{
							_Text += '4';
						}
					}
					break;
				case KeyCode.Alpha5:
					{
						if (Event.current.shift == true)
						{
							_Text += '%';
						}
						else
						{
							_Text += '5';
						}
					}
					break;
				case KeyCode.Alpha6:
					{
						if (Event.current.shift == true)
						{
							_Text += '^';
						}
						else
						{
							_Text += '6';
						}
					}
					break;
				case KeyCode.Alpha7:
					{
						if (Event.current.shift == true)
						{
							_Text += '&';
						}
						else
						{
							_Text += '7';
						}
					}
					break;
				case KeyCode.Alpha8:
					{
						if (Event.current.shift == true)
						{
							_Text += '*';
						}
						else
						{
							_Text += '8';
						}
					}
					break;
				case KeyCode.Alpha9:
					{
						if (Event.current.shift == true)
						{
							_Text += '(';
						}
						else
						{
							_Text += '9';
						}
					}
					break;
				case KeyCode.Colon:
					break;
				case KeyCode.Semicolon:
					{
						if (Event.current.shift == true)
						{
							_Text += ':';
						}
						else
						{
							_Text += ';';
						}
					}
					break;
				case KeyCode.Less:
					break;
				// Equals doubles as the plus key: Shift gives '+', while the separate Plus key
				// code above adds nothing.
				case KeyCode.Equals:
					{
						if (Event.current.shift == true)
						{
							_Text += '+';
						}
						else
						{
							_Text += '=';
						}
					}
					break;
				case KeyCode.Greater:
					break;
				case KeyCode.Question:
					break;
				case KeyCode.At:
					break;
				case KeyCode.LeftBracket:
					{
						if (Event.current.shift == true)
						{
							_Text += '{';
						}
						else
						{
							_Text += '[';
						}
					}
					break;
				case KeyCode.Backslash:
					{
						if (Event.current.shift == true)
						{
							_Text += '|';
						}
						else
						{
							_Text += '\\';
						}
					}
					break;
				case KeyCode.RightBracket:
					{
						if (Event.current.shift == true)
						{
							_Text += '}';
						}
						else
						{
							_Text += ']';
						}
					}
					break;
				case KeyCode.Caret:
					break;
				case KeyCode.Underscore:
					break;
				case KeyCode.BackQuote:
					{
						if (Event.current.shift == true)
						{
							_Text += '~';
						}
						else
						{
							_Text += '`';
						}
					}
					break;
				// Letters follow Shift only; Caps Lock is not consulted, so with Caps Lock on and
				// no Shift the letter is still lower case.
				case KeyCode.A:
					{
						if (Event.current.shift == true)
						{
							_Text += 'A';
						}
						else
						{
							_Text += 'a';
						}
					}
					break;
				case KeyCode.B:
					{
						if (Event.current.shift == true)
						{
							_Text += 'B';
						}
						else
						{
							_Text += 'b';
						}
					}
					break;
				case KeyCode.C:
					{
						if (Event.current.shift == true)
						{
							_Text += 'C';
						}
						else
						{
							_Text += 'c';
						}
					}
					break;
				case KeyCode.D:
					{
						if (Event.current.shift == true)
						{
							_Text += 'D';
						}
						else
						{
							_Text += 'd';
						}
					}
					break;
				case KeyCode.E:
					{
						if (Event.current.shift == true)
						{
							_Text += 'E';
						}
						else
						{
							_Text += 'e';
						}
					}
					break;
				case KeyCode.F:
					{
						if (Event.current.shift == true)
						{
							_Text += 'F';
						}
						else
						{
							_Text += 'f';
						}
					}
					break;
				case KeyCode.G:
					{
						if (Event.current.shift == true)
						{
							_Text += 'G';
						}
						else
						{
							_Text += 'g';
						}
					}
					break;
				case KeyCode.H:
					{
						if (Event.current.shift == true)
						{
							_Text += 'H';
						}
						else
						{
							_Text += 'h';
						}
					}
					break;
				case KeyCode.I:
					{
						if (Event.current.shift == true)
						{
							_Text += 'I';
						}
						else
						{
							_Text += 'i';
						}
					}
					break;
				case KeyCode.J:
					{
						if (Event.current.shift == true)
						{
							_Text += 'J';
						}
						else
						{
							_Text += 'j';
						}
					}
					break;
				case KeyCode.K:
					{
						if (Event.current.shift == true)
						{
							_Text += 'K';
						}
						else
						{
							_Text += 'k';
						}
					}
					break;
				case KeyCode.L:
					{
						if (Event.current.shift == true)
						{
							_Text += 'L';
						}
						else
						{
							_Text += 'l';
						}
					}
					break;
				case KeyCode.M:
					{
						if (Event.current.shift == true)
						{
							_Text += 'M';
						}
						else
						{
							_Text += 'm';
						}
					}
					break;
				case KeyCode.N:
					{
						if (Event.current.shift == true)
						{
							_Text += 'N';
						}
						else
						{
							_Text += 'n';
						}
					}
					break;
				case KeyCode.O:
					{
						if (Event.current.shift == true)
						{
							_Text += 'O';
						}
						else
						{
							_Text += 'o';
						}
					}
					break;
				case KeyCode.P:
					{
						if (Event.current.shift == true)
						{
							_Text += 'P';
						}
						else
						{
							_Text += 'p';
						}
					}
					break;
				case KeyCode.Q:
					{
						if (Event.current.shift == true)
						{
							_Text += 'Q';
						}
						else
						{
							_Text += 'q';
						}
					}
					break;
				case KeyCode.R:
					{
						if (Event.current.shift == true)
						{
							_Text += 'R';
						}
						else
						{
							_Text += 'r';
						}
					}
					break;
				case KeyCode.S:
					{
						if (Event.current.shift == true)
						{
							_Text += 'S';
						}
						else
						{
							_Text += 's';
						}
					}
					break;
				case KeyCode.T:
					{
						if (Event.current.shift == true)
						{
							_Text += 'T';
						}
						else
						{
							_Text += 't';
						}
					}
					break;
				case KeyCode.U:
					{
						if (Event.current.shift == true)
						{
							_Text += 'U';
						}
						else
						{
							_Text += 'u';
						}
					}
					break;
				case KeyCode.V:
					{
						if (Event.current.shift == true)
						{
							_Text += 'V';
						}
						else
						{
							_Text += 'v';
						}
					}
					break;
				case KeyCode.W:
					{
						if (Event.current.shift == true)
						{
							_Text += 'W';
						}
						else
						{
							_Text += 'w';
						}
					}
					break;
				case KeyCode.X:
					{
						if (Event.current.shift == true)
						{
							_Text += 'X';
						}
						else
						{
							_Text += 'x';
						}
					}
					break;
				case KeyCode.Y:
					{
						if (Event.current.shift == true)
						{
							_Text += 'Y';
						}
						else
						{
							_Text += 'y';
						}
					}
					break;
				case KeyCode.Z:
					{
						if (Event.current.shift == true)
						{
							_Text += 'Z';
						}
						else
						{
							_Text += 'z';
						}
					}
					break;
				// Keypad keys append their digit or operator regardless of Shift or Num Lock.
				case KeyCode.Keypad0:
					_Text += '0';
					break;
				case KeyCode.Keypad1:
					_Text += '1';
					break;
				case KeyCode.Keypad2:
					_Text += '2';
					break;
				case KeyCode.Keypad3:
					_Text += '3';
					break;
				case KeyCode.Keypad4:
					_Text += '4';
					break;
				case KeyCode.Keypad5:
					_Text += '5';
					break;
				case KeyCode.Keypad6:
					_Text += '6';
					break;
				case KeyCode.Keypad7:
					_Text += '7';
					break;
				case KeyCode.Keypad8:
					_Text += '8';
					break;
				case KeyCode.Keypad9:
					_Text += '9';
					break;
				case KeyCode.KeypadPeriod:
					_Text += '.';
					break;
				case KeyCode.KeypadDivide:
					_Text += '/';
					break;
				case KeyCode.KeypadMultiply:
					_Text += '*';
					break;
				case KeyCode.KeypadMinus:
					_Text += '-';
					break;
				case KeyCode.KeypadPlus:
					_Text += '+';
					break;
				// KeypadEnter, like Return, leaves the text unchanged.
				case KeyCode.KeypadEnter:
					break;
				case KeyCode.KeypadEquals:
					_Text += '=';
					break;
			}
			// Passes the resulting text to CDefine.DebugLog after every handled key-down,
			// including keys that changed nothing.
			CDefine.DebugLog(strText);
		}
		else if( Event.current.keyCode == KeyCode.Return )
		{
			// Reached when a control has focus or the event is not a key: Use marks the event
			// consumed so other GUI code ignores this Return, and clearing keyboardControl drops
			// focus so the next key presses are captured by the branch above.
			Event.current.Use();
			GUIUtility.keyboardControl = 0;
		}
	}
	//---------------------------------------------------------------------------
	//
	//---------------------------------------------------------------------------
	private void MakeSpecialString()
	{
		// Appends to the existing list without clearing it, so it relies on being called once,
		// from the constructor.
		mListSpecialLetter.Add('!');
		mListSpecialLetter.Add('#');
		mListSpecialLetter.Add('$');
		mListSpecialLetter.Add('^');
		mListSpecialLetter.Add('&');
		mListSpecialLetter.Add('*');
		mListSpecialLetter.Add('(');
		mListSpecialLetter.Add(')');
		mListSpecialLetter.Add('-');
		mListSpecialLetter.Add('_');
		mListSpecialLetter.Add('+');
		mListSpecialLetter.Add('=');
		mListSpecialLetter.Add('\\');
		mListSpecialLetter.Add('"');
		mListSpecialLetter.Add('\'');
		mListSpecialLetter.Add(':');
		mListSpecialLetter.Add(';');
		mListSpecialLetter.Add('/');
		mListSpecialLetter.Add('.');
		mListSpecialLetter.Add(',');
		mListSpecialLetter.Add('<');
		mListSpecialLetter.Add('>');
		mListSpecialLetter.Add('[');
		mListSpecialLetter.Add(']');
		mListSpecialLetter.Add('{');
		mListSpecialLetter.Add('}');
		mListSpecialLetter.Add('`');
		mListSpecialLetter.Add('~');
		mListSpecialLetter.Add('@');
		mListSpecialLetter.Add('%');
		mListSpecialLetter.Add('＠');
		mListSpecialLetter.Add('※');
		mListSpecialLetter.Add('☆');
		mListSpecialLetter.Add('★');
		mListSpecialLetter.Add('→');
		mListSpecialLetter.Add('←');
		mListSpecialLetter.Add('♡');
		mListSpecialLetter.Add('♥');
		mListSpecialLetter.Add('♨');
		mListSpecialLetter.Add('☎');
		mListSpecialLetter.Add('♪');
		mListSpecialLetter.Add('?');
	}
	/// <summary>
	/// Returns the live list, not a copy, so callers that change it change this object's list; the
	/// setter replaces it outright.
	/// </summary>
	public List<char> ListSpecialLetter
	{
		get { return mListSpecialLetter; }
		set { mListSpecialLetter = value; }
	}
	/// <summary>
	/// Reads and writes strText directly, bypassing the maxChar check in _Text.
	/// </summary>
	public string Text
	{
		get{ return strText; }
		set{ strText = value; }
	}
	public string _Text
	{
		get{ return strText; }
		set
		{ 
			// The check uses the length before the append, so the text can reach exactly maxChar:
			// with maxChar 3 and two characters the third is accepted and the fourth is rejected;
			// once the limit is reached, an assignment that would shorten the text is refused too.
			if (strText.Length < maxChar)
			{
				// Logs the length before the new value is stored.
				CDefine.DebugLog(strText.Length);
				strText = value;
			}
		}
	}
	/// <summary>
	/// Sets the maxChar limit used by _Text; lowering it below the current length does not trim
	/// existing text, it only blocks further additions.
	/// </summary>
	public int MaxCHARACHTER
	{
		get {return maxChar;}
		set {maxChar = value;}
	}
}
