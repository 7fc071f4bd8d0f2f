using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 内存缓存: downloaded pictures by path, cleared every 10 minutes by YXFrame and when the
/// cache folder is cleared. Allowed says whether Http requests may use their cache.
/// </summary>
public class Cache
{
    private static Cache instanse;

    private Dictionary<string, Texture> pictures = new Dictionary<string, Texture>();

    public bool Allowed = true;

    public static Cache Instanse()
    {
        if (instanse == null)
        {
            instanse = new Cache();
        }
        return instanse;
    }

    public bool HasPicture(string path)
    {
        return path != null && pictures.ContainsKey(path) && pictures[path] != null;
    }

    public Texture GetTexture(string path)
    {
        Texture texture;
        if (path != null && pictures.TryGetValue(path, out texture))
        {
            return texture;
        }
        return null;
    }

    public void PutPictureInCache(string path, Texture2D texture)
    {
        if (path == null || texture == null)
        {
            return;
        }
        pictures[path] = texture;
    }

    public void DeleteAll()
    {
        pictures.Clear();
    }
}
