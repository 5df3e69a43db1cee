using System.Collections.Generic;

/// <summary>
/// The sounds of one unit, filled by CSoundControl and keyed by nIndex; dicSoundInfo maps each
/// column name (name, 조준, 발사, ...) to its sound file.
/// </summary>
public struct stSoundTable
{
	public int nIndex;

	public Dictionary<string, string> dicSoundInfo;
}
