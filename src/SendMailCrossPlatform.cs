/*
 * Opens the mail client through a mailto URL, escaping subject and body with spaces encoded as %20
 * rather than plus signs.
 */
using System;

using UnityEngine;


public class SendMailCrossPlatform {

	public static void SendEmail(string email, string subject, string body) {
		subject = MyEscapeURL(subject);
		body = MyEscapeURL(body);
		
		Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}
	
	public static string MyEscapeURL (string url) {
		return WWW.EscapeURL(url).Replace("+","%20");
	}	
}
