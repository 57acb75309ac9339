/*
 * Builds random person names from the names text asset in Resources. NameList matches the shape
 * JsonUtility reads (boys, girls and last arrays). RandomName loads these arrays once, in its
 * constructor, into three lists. Generate assembles one name from a first name chosen by sex,
 * optional middle names or initials, and a last name. RandomNames calls Generate repeatedly and
 * picks sex and the initials choice at random wherever the caller left them null.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.Linq;

[System.Serializable]
class NameList
{
    /// <summary>
    /// Empty arrays mean a new instance holds no null name arrays before JSON data replaces it.
    /// </summary>
    public NameList() {
        boys = new string[0];
        girls = new string[0];
        last = new string[0];
    }
    public string[] boys;
    public string[] girls;
    public string[] last;
}
public class RandomName
{
    List<string> Male;
    List<string> Female;
    List<string> Last;
    
    public RandomName()
    {
        NameList data = new NameList();
        TextAsset jsonData = Resources.Load("names") as TextAsset;
        data = JsonUtility.FromJson<NameList>(jsonData.text);
        Male = new List<string>(data.boys);
        Female = new List<string>(data.girls);
        Last = new List<string>(data.last);
    }
 
    /// <summary>
    /// Every list used must hold at least one entry, because an index is drawn from 0 to Count - 1.
    /// Example: Generate(Sex.MALE, 2, true) gives a male first name, two random capital letters
    /// each followed by a period, and a last name, all separated by single spaces; with middle 0 it
    /// gives only the first and last name.
    /// </summary>
    public string Generate(Sex sex, int middle=0, bool isInital = false )
    {
        string firstName = sex == Sex.MALE ? Male[Random.Range(0, Male.Count)] : Female[Random.Range(0, Female.Count)];
        string lastName = Last[Random.Range(0, Last.Count)];
        List<string> middleNames = new List<string>();
        for (int i = 0; i < middle; i++)
        {
            if (isInital)
            {
                middleNames.Add("ABCDEFGHIJKLMNOPQRSTUVWXYZ"[Random.Range(0, 26)] + ".");
            }
            else
            {
                middleNames.Add(sex == Sex.MALE ? Male[Random.Range(0, Male.Count)] : Female[Random.Range(0, Female.Count)]);
            }
        }

        StringBuilder builder = new StringBuilder();
        builder.Append(firstName + " ");
        foreach (string m in middleNames)
        {
            builder.Append(m + " ");
        }
        builder.Append(lastName);
 
        return builder.ToString();
    }

    public List<string> RandomNames(int number, int maxMiddleNames, Sex? sex = null, bool? initials = null)
    {
        List<string> names = new List<string>();
        for (int i = 0; i < number; i++)
        {
            if (sex != null && initials != null)
            {
                // The middle-name count is drawn from 0 to maxMiddleNames inclusive, because
                // integer Random.Range excludes its upper bound.
                names.Add(Generate((Sex)sex, Random.Range(0,maxMiddleNames + 1), (bool)initials));
            }
            else if (sex != null)
            {
                bool randomInital = Random.Range(0, 2) == 0 ? false : true;
                names.Add(Generate((Sex)sex, Random.Range(0, maxMiddleNames + 1), randomInital));
            }
            else if (initials != null)
            {
                // Sex is chosen by casting 0 or 1 to Sex.
                Sex radomSex = (Sex)Random.Range(0, 2);
                names.Add(Generate(radomSex, Random.Range(0, maxMiddleNames + 1), (bool)initials));
            }
            else
            {
                Sex radomSex = (Sex)Random.Range(0, 2);
                bool randomInital = Random.Range(0, 2) == 0 ? false : true;
                names.Add(Generate(radomSex, Random.Range(0, maxMiddleNames + 1),randomInital));
            }
        }
        return names;
    }
}
