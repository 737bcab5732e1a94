using UnityEngine;
using UnityEngine.UI;
using DORNEMEX;
using DORNEMEX.Types;
using DORNEMEX.Globals;
using DORNEMEX.GameState;

public class DORNEMEXVerifiedAccountText : MonoBehaviour
{
	#region Member Variables/Behaviors-------------------------
	[SerializeField]
	GameObject m_verified_icon_prefab;

	Text m_name_text;
	/// <summary>
	/// Created from the prefab at runtime inside init.
	/// </summary>
	Image m_verified_icon;  //Currently Verified icon is an image, but is parented under the text.
	
	int m_initial_font_size;
	float m_max_icon_size;
	bool m_ready;

	#endregion

	#region Public Functions


	public Color color
	{
		get
		{
			init();
			return m_name_text.color;
		}
		set 
		{
			init();
			m_name_text.color = value;
			Color c = m_verified_icon.color;
			// Only alpha is copied from the text, so the icon keeps its own tint but fades along
			// with the name.
			c.a = m_name_text.color.a;
			m_verified_icon.color = c;
		}
	}
	
	/// <summary>
	/// Grabs what we are currently displaying.
	/// </summary>
	public string GetText()
	{
		init();
		return m_name_text.text;
	}
	
	#endregion	

	#region private Functions


	void set_icon_pos(float x, float y)
	{
		Vector2 v = m_verified_icon.rectTransform.anchoredPosition;
		v.x = x;
		v.y = y;
		m_verified_icon.rectTransform.anchoredPosition = v;
	}

	void set_icon_size(float size)
	{
		Vector2 sd = m_verified_icon.rectTransform.sizeDelta;
		sd.y = size;
		sd.x = size;
		m_verified_icon.rectTransform.sizeDelta = sd;
	}

	float scale_name(bool is_verified)
	{
		// change the size of the text to fit in the name area
		// with the exception of the extra icon size
		float area_for_text = is_verified ? m_name_text.rectTransform.rect.width - m_max_icon_size : m_name_text.rectTransform.rect.width;
		int new_font_size = PlayerNameScaler.CalcStringFontSize(m_initial_font_size, m_name_text.text, area_for_text);
		// Example: size 40 reduced to 30 gives 0.75, and the icon is shrunk by the same amount.
		float scale_factor = (float)new_font_size / (float)m_initial_font_size;
		
		m_name_text.fontSize = new_font_size;
		return scale_factor;
	}
	
	void update_verified_account_icon(float scale_factor, bool is_verified)
	{
		m_verified_icon.gameObject.SetActive(is_verified);
		if (is_verified)
		{
			float offset_y = 0;
			set_icon_size(m_max_icon_size*scale_factor);
			// Placed right after the rendered text width, so the font size must be set before this
			// call.
			set_icon_pos(m_name_text.preferredWidth, offset_y);
		}
	}

	void update_scale_and_verified_icon(bool is_verified)
	{
		float scale = scale_name(is_verified);
		update_verified_account_icon(scale, is_verified);
	}
	

	float calc_max_icon_size()
	{
		//---The maximum size of the icon is determined by the text height
		float adjust_for_underlying_font_size = (float)m_initial_font_size / (float)m_name_text.font.fontSize;

		return m_name_text.font.ascent * adjust_for_underlying_font_size;
	}

	#endregion
	
	#region Public specific Functions

	//This public function should should lock the text field and verified icon so they change equally.
	public void SetText(string name_str, bool is_verified, bool should_scale_name=true)
	{
		init();
		m_name_text.text = name_str;
		//---Have to do it explicitly
		if(should_scale_name)
		{
			update_scale_and_verified_icon(is_verified);
		}
	}

	//Because of the lock between the name and icon, this function also sets the icon size and position.
	public void SetFont(Font font, bool is_verified, bool should_scale_name=true)
	{
		init();
		m_name_text.font = font;
		
		if(should_scale_name)
		{
			update_scale_and_verified_icon(is_verified);
		}
	}
	#endregion


	#region Unity Functions
	void init()
	{
		// Getters and setters call this, so it can run before Awake; this flag makes sure the
		// setup runs only once.
		if(m_ready){ return; }


		if (m_name_text == null)
		{
			m_name_text = GetComponent<Text>();

			// The original font size is taken before any scaling, and all later scaling is based
			// on it.
			m_initial_font_size = m_name_text.fontSize;
			// Overflow keeps long names on one line, so preferredWidth measures the full name.
			m_name_text.horizontalOverflow = HorizontalWrapMode.Overflow;
		}
		
		if(m_verified_icon == null)
		{
			GameObject icon = GameObject.Instantiate(m_verified_icon_prefab) as GameObject;
			m_verified_icon = icon.GetComponent<Image>();
			m_verified_icon.gameObject.transform.SetParent(m_name_text.transform, false);
			m_verified_icon.gameObject.SetActive(false);

			//--I'm doing this now because we only want to calc the max icon size once.
			//--The max icon size should be a function of the name text.
			m_max_icon_size = calc_max_icon_size();
		}

		m_ready = true;
	}

	void Awake()
	{
		init();
	}

	#endregion
}
