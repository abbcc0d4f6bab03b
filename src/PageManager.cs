/*
 * Collects the Buttons, Toggles, InputFields, Texts and Images under its object into name-keyed
 * tables on Awake. It hands them out in small holders, so other code can attach actions or set
 * text and sprites. Its direct children are pages: ShowPage, which Awake hands to IOManager,
 * activates the matching one and hides the rest. ChangeUserImage downloads a picture in a
 * coroutine and puts it on a named Image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Sits on the platform pages' root: each child is a page; the elements under them are found by name.
public class PageManager : MonoBehaviour
{
    public class ButtonSetting
    {
        public GameObject buttonGO;
        public Button buttonRef;
        public System.Action buttonAction;
        public System.Action<int> buttonIntAction;

        /// <summary>
        /// The lambda reads buttonAction at click time, so an action set after this call still
        /// runs; clearing first keeps repeated calls from stacking listeners.
        /// </summary>
        public void AddUIButtonListener()
        {
            buttonRef.onClick.RemoveAllListeners();
            buttonRef.onClick.AddListener(() => buttonAction());
        }
    }

    public class ToggleSetting
    {
        public Toggle toggleRef;
        public System.Action<bool> toggleAction;

        public void AddUIToggleListener()
        {
            toggleRef.onValueChanged.RemoveAllListeners();
            toggleRef.onValueChanged.AddListener(x => toggleAction(x));
        }
    }

    public class InputFieldSetting
    {
        public InputField inputFieldRef;
        public System.Action<string> inputFieldAction;

        public void AddUIInputFieldListener()
        {
            inputFieldRef.onEndEdit.RemoveAllListeners();
            inputFieldRef.onEndEdit.AddListener(x => inputFieldAction(x));
        }
    }

    public class TextSetting
    {
        public Text textRef;

        public void SetText(string _text)
        {
            textRef.text = _text;
        }
    }

    public class ImageSetting
    {
        public GameObject imageGO;
        public Image imageRef;

        public void SetImage(Sprite _sprite)
        {
            imageRef.sprite = _sprite;
        }
    }

    public static PageManager Instance;

    /// <summary>
    /// Indexed by the language number from TranslateManager.SelectLanguage.
    /// </summary>
    public Font[] fontType;

    /// <summary>
    /// Keyed by GameObject name; when names repeat, the object found later in the hierarchy
    /// replaces the earlier one.
    /// </summary>
    private Dictionary<string, ButtonSetting> buttons = new Dictionary<string, ButtonSetting>();
    private Dictionary<string, ToggleSetting> toggles = new Dictionary<string, ToggleSetting>();
    private Dictionary<string, InputFieldSetting> inputFields = new Dictionary<string, InputFieldSetting>();
    private Dictionary<string, TextSetting> texts = new Dictionary<string, TextSetting>();
    private Dictionary<string, ImageSetting> images = new Dictionary<string, ImageSetting>();

    private void Awake()
    {
        Instance = this;

        // Passing true includes inactive children, so hidden pages are collected too. Each button
        // built by PlatformScene has a child named Text, so texts["Text"] ends up holding only the
        // last such label.
        foreach (Button button in gameObject.GetComponentsInChildren<Button>(true))
        {
            buttons[button.name] = new ButtonSetting { buttonGO = button.gameObject, buttonRef = button };
        }
        foreach (Toggle toggle in gameObject.GetComponentsInChildren<Toggle>(true))
        {
            toggles[toggle.name] = new ToggleSetting { toggleRef = toggle };
        }
        foreach (InputField inputField in gameObject.GetComponentsInChildren<InputField>(true))
        {
            inputFields[inputField.name] = new InputFieldSetting { inputFieldRef = inputField };
        }
        foreach (Text text in gameObject.GetComponentsInChildren<Text>(true))
        {
            texts[text.name] = new TextSetting { textRef = text };
        }
        foreach (Image image in gameObject.GetComponentsInChildren<Image>(true))
        {
            images[image.name] = new ImageSetting { imageGO = image.gameObject, imageRef = image };
        }

        IOManager.Instance.changeUISceneAction = ShowPage;
        // The indexer, unlike Find, throws KeyNotFoundException for a name that isn't an
        // InputField here; IOManager.Instance must already exist when this runs.
        IOManager.Instance.inputFieldDataAction = _name => IOManager.Instance.inputFieldData = inputFields[_name].inputFieldRef.text;
    }

    /// <summary>
    /// TryGetValue leaves element null on a miss, so the Get methods return null for unknown names.
    /// </summary>
    private static T Find<T>(Dictionary<string, T> _elements, string _name) where T : class
    {
        T element;
        _elements.TryGetValue(_name, out element);
        return element;
    }

    public ButtonSetting GetButtonGameObject(string _name) { return Find(buttons, _name); }
    public ToggleSetting GetToggleGameObject(string _name) { return Find(toggles, _name); }
    public InputFieldSetting GetInputfieldGameObject(string _name) { return Find(inputFields, _name); }
    public TextSetting GetTextGameObject(string _name) { return Find(texts, _name); }
    public ImageSetting GetImageGameObject(string _name) { return Find(images, _name); }

    // Shows the page with that name (or, with _intFlag, at that child index) and hides the others.
    private void ShowPage(string _page, bool _intFlag)
    {
        // Only direct children count. Example: ShowPage("1", true) activates the second child and
        // deactivates the rest; matching by name activates every child with that name.
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform page = transform.GetChild(i);
            page.gameObject.SetActive(_intFlag ? i.ToString() == _page : page.name == _page);
        }
    }

    public void HidePage()
    {
        ShowPage(string.Empty, false);
    }

    public void ChangeUserImage(string _name, string _url)
    {
        StartCoroutine(LoadUserImage(_name, _url));
    }

    private IEnumerator LoadUserImage(string _name, string _url)
    {
        // The yield resumes once the download finishes; on error the image stays as it was.
        WWW www = new WWW(_url);
        yield return www;

        if (www.error == null)
        {
            Texture2D texture = www.texture;
            // The sprite covers the whole texture, has a centred pivot and uses 100 pixels per
            // unit, so a 256 by 256 picture becomes a 2.56 by 2.56 unit sprite.
            GetImageGameObject(_name).SetImage(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100));
        }
    }
}
