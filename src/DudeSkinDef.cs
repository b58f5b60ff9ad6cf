/*
 * Editor-created asset holding one Texture; PlanetDef.dudeSkin refers to it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DudeSkin", menuName = "PaperPlane/New Dude Skin Def")]
public class DudeSkinDef : ScriptableObject
{
    public Texture texture;
}
