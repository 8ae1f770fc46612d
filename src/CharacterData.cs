/*
 * Asset holding a speaker's name, portrait and the colors NarrativeUI uses for the name and bubble
 * text.
 */
using UnityEngine;

[CreateAssetMenu]
public class CharacterData : ScriptableObject
{
    public string CharacterName;
    public Sprite CharacterImage;
    public Color CharacterNameColor;
    public Color CharacterTextColor;
}
