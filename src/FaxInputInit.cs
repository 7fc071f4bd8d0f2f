/*
 * Sets hint texts on three fax inputs (area code, number, extension) and joins their values with
 * dashes into one fax number.
 */
using UnityEngine;

public class FaxInputInit : MonoBehaviour {

	public UIInput fax1;
	
	public UIInput fax2;

	public UIInput fax3;
	
	// Use this for initialization
	void Start () {
		fax1.defaultText = string.Format("区号3-5位");
		fax2.defaultText = string.Format("   传真号码7-8位  ");
		fax3.defaultText = string.Format("分机号3位");
	}

	/// <summary>
	/// 组合传真号码
	/// </summary>
	public string getFaxNum()
	{
		string faxNUmTxt = string.Empty;
		// The extension is optional: "010", "12345678" and an empty box give "010-12345678", while
		// extension "123" gives "010-12345678-123".
		if(fax3.value == null || fax3.value.Equals(string.Empty))
		{
			faxNUmTxt = fax1.value+"-"+fax2.value;
		}
		else{
			faxNUmTxt = fax1.value+"-"+fax2.value+"-"+fax3.value;
		}
		return faxNUmTxt;
	}
}
