/*
 * Takes a link typed by the player, checks that it can be fetched, and on success submits a
 * transformed copy to the leaderboard, grants money and saves the "supported" flag. Start must run
 * before Send, because it looks up the leaderboard and promo-code objects. Send sets the
 * leaderboard IDs and starts CheckLink, which hides the popup and shows the checker view while the
 * request runs. Encrypt and Decrypt share the two lookup strings.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Text.RegularExpressions;

public class SupporterBonusPanel : MonoBehaviour {

	[SerializeField] InputField inputField;
	[SerializeField] GameObject PopUp, LinkChacker;

	dreamloLeaderBoard dl;
	dreamloPromoCode pc;

	[SerializeField] Text errorText;

	public string privateCode = string.Empty;
	public string publicCode = string.Empty;

	/// <summary>
	/// ens and des are paired by index: the character at position j of one is swapped for position
	/// j of the other, so both strings must stay the same length.
	/// </summary>
	string ens = "0123456789qwertzuiopasdfghjklyxcvbnm.-/?=";
	string des = "inwj301dpyu4bzo.vc76ksm52xg-t9qrahef=8,_l";

	public void Start() {
		dl = dreamloLeaderBoard.GetSceneDreamloLeaderboard();
		pc = dreamloPromoCode.GetSceneDreamloPromoCode();
		PopUp.SetActive(true);
		LinkChacker.SetActive(false);
	}

	string Encrypt(string text) {
		int charPos = - 1;
		char letter;
		string newWord = string.Empty;
		// Reads the input from its last character, so the output is reversed as well as
		// substituted; for "ab" the result is the mapped "b" followed by the mapped "a".
		// Characters missing from ens are copied through unchanged.
		for(int i = text.Length-1;i>=0;i--) {
			letter = text[i];
			charPos = -1;
			for(int j = 0;j<ens.Length;j++) {
				if(ens[j] == letter) {
					charPos = j;
					break;
				}
			}
			if(charPos != -1) {
				newWord += des[charPos];
			}
			else {
				newWord += letter;
			}
		}
		return newWord;
	}

	string Decrypt(string text) {
		int charPos = - 1;
		char letter;
		string newWord = string.Empty;
		// Mirrors Encrypt, looking up in des and writing from ens; reversing a second time
		// restores the original character order.
		for(int i = text.Length-1;i>=0;i--) {
			letter = text[i];
			charPos = -1;
			for(int j = 0;j<des.Length;j++) {
				if(des[j] == letter) {
					charPos = j;
					break;
				}
			}
			if(charPos != -1) {
				newWord += ens[charPos];
			}
			else {
				newWord += letter;
			}
		}
		return newWord;
	}

	public void Back() {
		Destroy(gameObject);
	}

	public void Send() {
		// An empty field does nothing, so no request is started.
		if (string.IsNullOrEmpty(inputField.text)) {
			return;
		}
		// The IDs are set before the coroutine starts, so the later AddScore2 call uses them.
		dl.SetIDs (privateCode, publicCode);
		StartCoroutine (CheckLink ());
	}

	IEnumerator CheckLink() {
		PopUp.SetActive (false);
		LinkChacker.SetActive (true);
		// Lets the checker view show for a frame before the request is made.
		yield return new WaitForEndOfFrame ();
		string str = inputField.text;
		str = str.Replace ("https://www.", string.Empty);
		str = str.Replace ("http://www.", string.Empty);
		str = str.Replace ("https://", string.Empty);
		str = str.Replace ("http://", string.Empty);
		str = str.Replace ("www.", string.Empty);
		// Keeps only letters, digits, spaces and . , / _ ? = -; every other character is dropped.
		string cleaned = Regex.Replace (str, "[^a-zA-Z0-9 .,/_?=-]", string.Empty);
		// The request uses the text exactly as typed, scheme included, not the cleaned form.
		WWW www = new WWW (inputField.text);
		yield return www;
		// On any error the popup comes back with a red message and the panel stays open for
		// another try.
		if (!string.IsNullOrEmpty (www.error)) {
			PopUp.SetActive (true);
			LinkChacker.SetActive (false);
			errorText.color = new Color(1.0f, 0.4f, 0.4f);
			errorText.text = "The link is not valid or no Internet connection.";
		}
		else {
			// The score is a random integer from 1 to 9999, since the int overload of Random.Range
			// excludes its upper bound.
			dl.AddScore2 (Encrypt(cleaned), UnityEngine.Random.Range (1, 10000));
			MoneyPanelScript.AddMoney (300, 1f);
			PlayerPrefs.SetInt ("supported", 1);
			// Calling OnEnable directly lets an existing SupporterBonus react to the new
			// "supported" flag straight away.
			SupporterBonus sb = FindObjectOfType<SupporterBonus> ();
			if(sb!=null) {
				sb.OnEnable();
			}
			Destroy(gameObject);
		}
	}

}
