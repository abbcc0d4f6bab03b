/*
 * Looks up display words in a fixed table by key and the stored language index, then puts the
 * result and the matching font on a button's label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TranslateManager
{
    private TranslateManager() {}

    public static readonly TranslateManager Instance = new TranslateManager();

    // Each word's translations, by language index (0: English).
    private Dictionary<string, string[]> words = new Dictionary<string, string[]>
    {
        { "COMPLETED", new[] { "Completed" } },
        { "PENDING", new[] { "Pending" } },
        { "PocketLeagueGameOverButton", new[] { "Continue" } }
    };

    public int SelectLanguage()
    {
        return PlayerPrefs.GetInt("LANGUAGE", 0);
    }

    public string TranslateText(string _text)
    {
        string[] translations;
        // Unknown keys come back unchanged, so a button named Dialog_Back_Button shows that name;
        // the language index must fall within each word's array.
        return words.TryGetValue(_text, out translations) ? translations[SelectLanguage()] : _text;
    }

    // The button's label (its child "Text") gets the word for the button's name.
    public void TranslateCustomButton(Button _button)
    {
        Text label = _button.transform.Find("Text").GetComponent<Text>();
        label.font = PageManager.Instance.fontType[SelectLanguage()];
        label.text = TranslateText(_button.name);
    }
}
