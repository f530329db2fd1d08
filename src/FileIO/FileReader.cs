/*
 * Parses comma-separated key/value text into a dictionary, and wraps serialized file names for
 * loading through Unity's Resources API.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalveTec.FileIO {
  public static class FileReader
  {  
    public static Dictionary<string, string> ReadCSV(string text)
    {
      Dictionary<string, string> dict = new Dictionary<string, string>();
      // Splitting on '\n' and then trimming '\r' accepts both LF and CRLF line endings; empty
      // lines are skipped.
      foreach(string rawLine in text.Split('\n'))
      {
        string line = rawLine.TrimEnd('\r');
        if(line.Length > 0)
        {
          // The limit of 2 keeps later commas in the value: "a,b,c" gives key "a" and value "b,c".
          string[] parts = line.Split(new[] { ',' }, 2);
          // A repeated key overwrites the earlier value; a line with no comma maps its key to an
          // empty string.
          dict[parts[0]] = parts.Length > 1 ? parts[1] : "";
        }
      }
      return dict;
    }
  }

  [System.Serializable]
  public class ResourcesFile
  {
    [SerializeField] private string path;
    [SerializeField] private string fileName;
    
    public ResourcesFile()
    {
      
    }
    
    public T Load<T>() where T : UnityEngine.Object
    {
      // Resources.Load returns null when no asset of type T exists at fileName.
      return Resources.Load<T>(fileName);
    }

    public ResourceRequest LoadAsynch<T>() where T : UnityEngine.Object
    {
      return Resources.LoadAsync<T>(fileName);
    }
  }

  [System.Serializable]
  public class StreamingAssetFile
  {
    [SerializeField] private string path;
    [SerializeField] private string fileName;
    
    public StreamingAssetFile()
    {
      
    }
    
    public string GetPath()
    {
      return $"{Application.streamingAssetsPath}{fileName}";
    }
    
    public T Load<T>() where T : UnityEngine.Object
    {
      return Resources.Load<T>(fileName);
    }

    public ResourceRequest LoadAsynch<T>() where T : UnityEngine.Object
    {
      return Resources.LoadAsync(fileName);
    }
  }
}
