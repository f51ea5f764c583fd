/*
 * Icons turns the base64 image strings into Texture2D objects on first read and caches them. Knife
 * groups KnifeData items under a family name. Sticker and SouvenirCase add nothing to Case beyond
 * their type.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class ContainerData : MonoBehaviour {
}

public class Icons {

	public string base64CaseIcon;
	public string base64KeyIcon;

	private Texture2D _keyIconImage;
	private Texture2D _caseIconImage;

	/// <summary>
	/// JsonIgnore keeps the textures out of JSON, so only the base64 strings are stored.
	/// </summary>
	[JsonIgnore]
	public Texture2D KeyIconImage {

		get {
			if (_keyIconImage == null) {

				if (this.base64KeyIcon == null) {
					return null;
				}

				// The 2x2 size is a placeholder, because LoadImage resizes the texture to the
				// decoded image.
				Texture2D tex2 = new Texture2D (2, 2);
				byte[] imgBytes = System.Convert.FromBase64String (this.base64KeyIcon);

				tex2.LoadImage (imgBytes);
				_keyIconImage = tex2;
				
			}

			return _keyIconImage;
		}

		// The assigned value is ignored. Any set clears the cache, so the next get decodes the
		// string again.
		set {
			_keyIconImage = null;
		}
	}

	[JsonIgnore]
	public Texture2D CaseIconImage {

		get {
			if (_caseIconImage == null) {

				Texture2D tex2 = new Texture2D (2, 2);

				// This getter has no null check, unlike KeyIconImage, so a null base64CaseIcon
				// makes FromBase64String throw.
				byte[] imgBytes = System.Convert.FromBase64String (this.base64CaseIcon);

				tex2.LoadImage (imgBytes);
				_caseIconImage = tex2;

			}

			return _caseIconImage;
		}
			
	}
}

public class Knife{

	public string knifeFamilyName;
	
	public List<KnifeData> items = new List<KnifeData>();
}

public class Sticker : Case {
}



public class SouvenirCase : Case {
}
