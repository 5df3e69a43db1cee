/*
 * Declares the settings and state of a text label built from fixed 12 by 12 glyph cells. Public
 * fields set the text, colour, material, alignment, length limit and line spacing. Static offset
 * arrays, three-dimensional glyph byte arrays and character-to-byte maps are shared by every
 * instance of the class.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class Gulim12Text : TextLabel
{
	
	/// <summary>
	/// Width and height are both 12, so every glyph cell is square.
	/// </summary>
	private const float CharWidth = 12f;
	
	private const float CharHeight = 12f;
	
	public bool autoRefresh = true;
	
	public Gulim12Text.FontAlign fontAlign;
	
	public Gulim12Text.VerticalFontAlign verticalFontAlign;

	public string text = string.Empty;
	
	public Color color = new Color(0f, 0f, 0f, 1f);
	
	public Material material;
	
	public int maxLength = 1000;
	
	public int lineSpacing;
	
	private int lineCount;
	
	private float textWidth;
	
	private string previousText;
	
	private float textureWidth = 512f;
	
	private float textureHeight = 256f;
	
	private Gulim12Text.KSSM[] kssmCodes;
	
	private static short[] initialOffsets;
	
	private static byte[,,] initialGlyphs;
	
	private static short[] medialOffsets;
	
	private static byte[,,] medialGlyphs;
	
	private static short[] finalOffsets;
	
	private static byte[,,] finalGlyphs;
	
	private static byte[] initialTable;
	
	private static byte[] medialTable;
	
	private static byte[] finalTable;
	
	private static byte[] asciiGlyphs;
	
	private static Dictionary<char, byte> initialMap;
	
	private static Dictionary<char, byte> medialMap;
	
	private static Dictionary<char, byte> finalMap;
	
	private static Dictionary<char, byte> symbolMap;
}
