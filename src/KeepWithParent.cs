/*
 * Each frame copies the parent sprite's fill amount onto this object's sprite, so both fill
 * together.
 */
using UnityEngine;

public class KeepWithParent : MonoBehaviour
{
	private UISprite m_sprite;
	private UISprite parentSprite;

	void Start()
	{
		m_sprite = GetComponent<UISprite> ();
		parentSprite = transform.parent.GetComponent<UISprite> ();
	}

	void Update()
	{
		m_sprite.fillAmount = parentSprite.fillAmount;
	}

}
