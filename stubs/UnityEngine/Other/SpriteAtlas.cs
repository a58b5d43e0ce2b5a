// Stand-in for Unity's UnityEngine.U2D.SpriteAtlas (no engine here): the host adds the sprites
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly List<Sprite> sprites = new List<Sprite>();

        public void Add(Sprite s) => sprites.Add(s);

        public int spriteCount => sprites.Count;

        // Like Unity, hands out copies named "<name>(Clone)".
        public int GetSprites(Sprite[] into)
        {
            int n = System.Math.Min(into.Length, sprites.Count);
            for (int i = 0; i < n; i++) into[i] = sprites[i].CloneNamed(sprites[i].name + "(Clone)");
            return n;
        }

        public Sprite GetSprite(string name)
        {
            Sprite s = sprites.Find(x => x.name == name);
            return s != null ? s.CloneNamed(name + "(Clone)") : Sprite.Blank(name);
        }
    }
}
