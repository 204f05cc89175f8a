/*
 * Types a string into a Text one character per tick. A CustomFixedUpdate ticks at charsPerSec and
 * is driven from Update only while writing.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextBeautify : MonoBehaviour
{
	public int charsPerSec = 150;
	public Text text;
	private char[] chars;
	int i;
	bool writing;
	CustomFixedUpdate FU_Instance;
    void Awake()
    {
        // charsPerSec is read only here, so changing it after Awake has no effect. A value of zero
        // gives an infinite interval.
        FU_Instance = new CustomFixedUpdate(1f/charsPerSec, OnWrite);
    }

    private void Update()
    {
        if (writing)
            FU_Instance.Update();
    }
    public void WriteString(string content)
	{
		text.text = "";

		chars = content.ToCharArray(); 
		i = 0;
		writing = true;
	}

	public void SetEmpty()
	{
		writing = false;
		text.text = "";
	}

	void OnWrite(float dt)
	{
		if (!writing)
			return;
		if (i < chars.Length)
		{
			text.text += chars[i++].ToString();
		}
		// This also holds for an empty string, so writing stops on the first tick without adding
		// text.
		if (i == chars.Length)
		{
			writing = false;
		}
	}

	void Reset()
	{
		text = GetComponent<Text>();
	}
}
