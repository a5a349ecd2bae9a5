/*
 * Implements tabs whose buttons switch between content panels. A click on a UITabButton plays a
 * sound, marks the button selected, notifies its optional user and asks its UITabController to
 * ChangeTab by the button's Index. The controller then activates every tab whose Index matches and
 * deactivates the rest, and each button's sprite is swapped through IsSelected.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITabButton : MonoBehaviour
{
	[SerializeField]
	private Button _button;

	[SerializeField]
	public Sprite[] _sprites;

	[SerializeField]
	private Text _title;

	private int buttonType;

	private IUITabButtonUser _user;

	private IUITabButtonActivation _userActivation;

	private bool _bSelected;

	[SerializeField]
	private GameObject _content;

	/// <summary>
	/// Tab id that ChangeTab matches against; it need not equal the button's position in the
	/// controller's array.
	/// </summary>
	[SerializeField]
	private int _index;

	[SerializeField]
	private UITabController _uiTabController;

	private string[] buttonTexts = new string[5] { "Equip", "Rune", "Gold", "Crystal", "Potion" };

	public int Index
	{
		get
		{
			return _index;
		}
	}

	public IUITabButtonUser User
	{
		set
		{
			_user = value;
		}
	}

	public IUITabButtonActivation UserActivation
	{
		set
		{
			_userActivation = value;
		}
	}

	public bool IsSelected
	{
		get
		{
			return _bSelected;
		}
		set
		{
			_bSelected = value;
			if (_sprites.Length > 0)
			{
				// Sprite 1 marks the selected state and sprite 0 the normal one, so a non-empty
				// array needs at least two entries.
				_button.image.sprite = _sprites[value ? 1u : 0u];
			}
		}
	}

	public bool IsInteractable
	{
		set
		{
			_button.interactable = value;
		}
	}

	private void Awake()
	{
		base.useGUILayout = false;
		if (_sprites.Length > 0)
		{
			_button.image.sprite = _sprites[0];
		}
	}

	private void Start()
	{
		SetFont();
	}

	private void OnDestroy()
	{
		if (_button != null)
		{
			_button.image.sprite = null;
		}
	}

	public void SetTitle(string title)
	{
		if (null == _title)
		{
			return;
		}
		_title.text = title;
	}

	private void SetFont()
	{
		if (null != _title)
		{
			_title.font = ControlTower.Instance.GetFont(LangSettings.Current);
		}
	}

	public void OnButton()
	{
		JALRODEX.SoundManager.Instance.PlaySound(1, 16, 0f);
		IsSelected = true;
		if (_user != null)
		{
			_user.OnTabButton(this);
		}
		if ((bool)_uiTabController)
		{
			_uiTabController.ChangeTab(_index);
		}
	}

	public void Activate()
	{
		if (_userActivation != null)
		{
			// The user hook runs before the content panel is shown; Deactivate follows the same
			// order when hiding.
			_userActivation.OnActivate(this);
		}
		if (_content != null)
		{
			_content.gameObject.SetActive(true);
		}
	}

	public void Deactivate()
	{
		if (_userActivation != null)
		{
			_userActivation.OnDeactivate(this);
		}
		if (_content != null)
		{
			_content.gameObject.SetActive(false);
		}
	}
}
public class UITabController : MonoBehaviour
{
	[SerializeField]
	private UITabButton[] _uiTabs;

	private int _selectedTabIndex;

	public void ChangeTab(int index)
	{
		for (int i = 0; i < _uiTabs.Length; i++)
		{
			UITabButton tabButton = _uiTabs[i];
			if (tabButton.Index == index)
			{
				tabButton.Activate();
				tabButton.IsSelected = true;
				// Stores the array position, not the tab Index; if several tabs share an Index,
				// the last match wins.
				_selectedTabIndex = i;
			}
			else
			{
				tabButton.Deactivate();
				tabButton.IsSelected = false;
			}
		}
	}

	/// <summary>
	/// Takes an array position, the same kind of value that GetSelectedTabIndex returns.
	/// </summary>
	public UITabButton GetTab(int index)
	{
		return _uiTabs[index];
	}

	public int GetTabCount()
	{
		return _uiTabs.Length;
	}

	public int GetSelectedTabIndex()
	{
		return _selectedTabIndex;
	}
}
