/*
 * Exports the edited mesh as OBJ plus MTL, uploads it for printing, and acts on the JSON reply by
 * opening a page or requesting a price. Each public Upload method clears the progress label and
 * invokes a private step 0.5 s later, which starts a coroutine. The ZIP paths pack the files into
 * model_zip or texture_zip before posting, while UploadWeb sends each file as a separate form
 * field. print_scale, set by UpdateSize, picks the export scale, the logo and the analytics event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;


using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

public class PrintShop : MonoBehaviour 
{
	public MeshFilter mf;
	public TextAsset mtl;
	public TextAsset sculpteo_config;
	
	public Texture2D PrintLogoSTexture;
	public Texture2D PrintLogoMTexture;
	public Texture2D PrintLogoLTexture;

	public Texture2D PrintLogoJajo;
	public GameObject Dzbanek;
	
	public TextMesh ProgressValue;
	
	public Camera MaterialCamera;
	public RenderTexture KolorX;
	
	/// <summary>
	/// UpdateSize only sets 0.5, 1 or 1.5; logo choice and analytics compare against exactly these
	/// values, so any other value selects no logo and logs no event.
	/// </summary>
	float print_scale;
	int ornament_id;
	
	[HideInInspector]
	public bool price_loader;
	public System.Action<string> onPriceRecived;	
	public System.Action onUploadModelSuccessful;
	public System.Action onUploadModelFailed;
	public System.Action onUploadTextureSuccessful;
	public System.Action onUploadTextureFailed;
	
	/// <summary>
	/// Decoded reply of the latest upload, cleared by OnBeginUpload; its "uuid" entry is read by
	/// _PriceLoader and GoToCheckout.
	/// </summary>
	Hashtable uploaded_pot_json;
	
	
	/// <summary>
	/// Each archive is written by its Create…ZIP coroutine just before the matching __Upload
	/// coroutine posts it.
	/// </summary>
	Texture2D output;
	byte[] model_zip;
	byte[] texture_zip;
	
	void Start()
	{
		print_scale =1;
		ProgressValue.text = string.Empty;
	}
	
	public void SetOrnamentID(int id)
	{
		ornament_id = id;
	}
	
	/// <summary>
	/// Size index 0/1/2 gives print_scale 0.5/1/1.5 and puts the matching logo on Dzbanek's second
	/// material; ornament 1005 gets PrintLogoJajo at every size. Other indexes change nothing.
	/// </summary>
	public void UpdateSize(int size)
	{
		if(size==0)
		{
			if(ornament_id != 1005)
			{
				Dzbanek.renderer.materials[1].SetTexture("_MainTex", PrintLogoSTexture);
			}
			else
			{
				Dzbanek.renderer.materials[1].SetTexture("_MainTex", PrintLogoJajo);
			}
				
			print_scale = 0.5f;
		}
		
		if(size==1)
		{
			if(ornament_id != 1005)
			{
				Dzbanek.renderer.materials[1].SetTexture("_MainTex", PrintLogoMTexture);
			}
			else
			{
				Dzbanek.renderer.materials[1].SetTexture("_MainTex", PrintLogoJajo);
			}
				
			print_scale = 1f;
		}
		
		if(size==2)
		{
			if(ornament_id != 1005)
			{
				Dzbanek.renderer.materials[1].SetTexture("_MainTex", PrintLogoLTexture);
			}
			else
			{
				Dzbanek.renderer.materials[1].SetTexture("_MainTex", PrintLogoJajo);
			}
			
			print_scale = 1.5f;
		}
	}
	
	public void UploadDesignWeb()
	{
		print("UploadDesignWeb");
		ProgressValue.text = string.Empty;
		// Invoke finds the method by its name string, so that string must match _UploadDesignWeb
		// exactly.
		Invoke("_UploadDesignWeb", 0.5f);
	}
	
	public void UploadModel()
	{
		print("UploadModel");
		ProgressValue.text = string.Empty;
		Invoke("_UploadModel", 0.5f);
	}
	
	public void UploadTexture()
	{
		print("UploadTexture");
		ProgressValue.text = string.Empty;
		Invoke("_UploadTexture", 0.5f);
	}
	
	IEnumerator CreateModelZIP()
	{
		print("CreateModelZIP");
		EtceteraBinding.showActivityView();
		
		// Two end-of-frame waits let the activity view be drawn before the export below runs on
		// the main thread.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		UTF8Encoding utf8 = new UTF8Encoding();
		MemoryStream strmZipOutputStream = new MemoryStream();
		using(ZipOutputStream s = new ZipOutputStream(strmZipOutputStream))
		{
			ZipEntry entry_model = new ZipEntry(@"design.obj");
			entry_model.DateTime = System.DateTime.Now;
			
			ZipEntry entry_material = new ZipEntry(@"design.mtl");
			entry_material.DateTime = System.DateTime.Now;
		
			s.PutNextEntry(entry_model);
			// The OBJ is scaled by 1.83 × print_scale, e.g. 0.915 for the small size or 2.745 for
			// the large one.
			byte[] model = utf8.GetBytes(ObjExporter.MeshToString(mf, 1.83f*print_scale));
			s.Write(model, 0, model.Length);
			
			s.PutNextEntry(entry_material);
			byte[] material = utf8.GetBytes(mtl.text);
			s.Write(material, 0, material.Length);
		
			s.Finish();
			
			// Read only after Finish, so the archive's central directory is in the buffer; the
			// stream is rewound before copying it out.
			model_zip = new byte[strmZipOutputStream.Length];
			strmZipOutputStream.Seek(0, SeekOrigin.Begin);
			strmZipOutputStream.Read(model_zip, 0, (int)strmZipOutputStream.Length);
			
			s.Close();
		}
		
		EtceteraBinding.hideActivityView();
		// Upload starts only once the archive is complete.
		StartCoroutine( __UploadModel() );
	}
	
	IEnumerator CreateTextureZIP()
	{
		EtceteraBinding.showActivityView();
		
		ProgressValue.text = string.Empty;
		
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		

		// ReadPixels reads the active render target, so KolorX is made active just for the copy
		// and the target is reset to null afterwards.
		RenderTexture.active = KolorX;
		output = new Texture2D(KolorX.width, KolorX.height);
		output.ReadPixels(new Rect(0, 0, KolorX.width, KolorX.height), 0,0);
		RenderTexture.active = null;
	
		UTF8Encoding utf8 = new UTF8Encoding();
		MemoryStream strmZipOutputStream = new MemoryStream();
		using(ZipOutputStream s = new ZipOutputStream(strmZipOutputStream))
		{
			ZipEntry entry_model = new ZipEntry(@"design.obj");
			entry_model.DateTime = System.DateTime.Now;
			
			ZipEntry entry_material = new ZipEntry(@"design.mtl");
			entry_material.DateTime = System.DateTime.Now;
			
			ZipEntry entry_texture = new ZipEntry(@"design.jpg");
			entry_texture.DateTime = System.DateTime.Now;
			
			ZipEntry entry_bottom = new ZipEntry(@"design_logo.jpg");
			entry_bottom.DateTime = System.DateTime.Now;
			
	
			s.PutNextEntry(entry_model);
			byte[] model = utf8.GetBytes(ObjExporter.MeshToString(mf, 1.83f*print_scale));
			s.Write(model, 0, model.Length);
			
			s.PutNextEntry(entry_material);
			byte[] material = utf8.GetBytes(mtl.text);
			s.Write(material, 0, material.Length);
			
			s.PutNextEntry(entry_texture);
			JPGEncoder jpeg = new JPGEncoder(output, 95);
			jpeg.doEncoding();
			byte[] img = jpeg.GetBytes();
			s.Write(img, 0, img.Length);
			
			// The logo entry is always opened; when print_scale matches none of the sizes, the
			// entry stays empty.
			s.PutNextEntry(entry_bottom);
			JPGEncoder jpeg2=null;
			if(print_scale == 0.5f)
			{
				jpeg2 = new JPGEncoder(PrintLogoSTexture, 95);
			}
			if(print_scale == 1)
			{
				jpeg2 = new JPGEncoder(PrintLogoMTexture, 95);		
			}
			if(print_scale == 1.5f)
			{
				jpeg2 = new JPGEncoder(PrintLogoLTexture, 95);
			}
			
			if(jpeg2 != null)
			{
				jpeg2.doEncoding();
				byte[] logo = jpeg2.GetBytes();
				s.Write(logo, 0, logo.Length);
			}

			s.Finish();
			
			texture_zip = new byte[strmZipOutputStream.Length];
			strmZipOutputStream.Seek(0, SeekOrigin.Begin);
			strmZipOutputStream.Read(texture_zip, 0, (int)strmZipOutputStream.Length);
			
			s.Close();
		}
		
		EtceteraBinding.hideActivityView();
		// Starts the texture upload, which on success opens checkout.
		StartCoroutine(__UploadTexture() );
	}
	
	void _UploadModel()
	{
		print("_UploadModel");		
		StartCoroutine(CreateModelZIP());
	}	
	
	void _UploadTexture()
	{
		print("_UploadTexture");
		StartCoroutine(CreateTextureZIP());
	}
	
	void _UploadDesignWeb()
	{
		print("_UploadDesignWeb");
		StartCoroutine(UploadWeb());
	}
	
	/// <summary>
	/// Sends the MTL, the OBJ, the rendered texture and, for a known size, the logo as separate
	/// form files. It then polls until the request ends and opens the gallery page for the returned
	/// uuid.
	/// </summary>
	IEnumerator UploadWeb()
	{
		print("UploadWeb");
		OnBeginUpload();
		
	
		UTF8Encoding utf8 = new UTF8Encoding();
		WWWForm form = new WWWForm();
		form.AddField("name", "www.shop.example");
		form.AddField("unit", "cm");
		form.AddField("materials", "color_plastic");
	
		// Texture is captured from KolorX the same way as in CreateTextureZIP, but without the
		// frame waits first.
		byte[] model = utf8.GetBytes(ObjExporter.MeshToString(mf, 1.83f*print_scale));
		byte[] material = utf8.GetBytes(mtl.text);
		
		RenderTexture.active = KolorX;
		output = new Texture2D(KolorX.width, KolorX.height);
		output.ReadPixels(new Rect(0, 0, KolorX.width, KolorX.height), 0,0);
		RenderTexture.active = null;
		
		JPGEncoder jpeg = new JPGEncoder(output, 95);
		jpeg.doEncoding();
		byte[] img = jpeg.GetBytes();
		
		form.AddBinaryData("Material", material, "design.mtl");
		form.AddBinaryData("Obiekt", model, "design.obj");
		form.AddBinaryData("Tekstura", img, "design.jpg");
	
		JPGEncoder jpeg2=null;
		if(print_scale == 0.5f)
		{
			jpeg2 = new JPGEncoder(PrintLogoSTexture, 95);
		}
		if(print_scale == 1)
		{
			jpeg2 = new JPGEncoder(PrintLogoMTexture, 95);		
		}
		if(print_scale == 1.5f)
		{
			jpeg2 = new JPGEncoder(PrintLogoLTexture, 95);
		}
			
		if(jpeg2 != null)
		{
			jpeg2.doEncoding();
			byte[] logo = jpeg2.GetBytes();
			form.AddBinaryData("TeksturaLogo", logo, "design_logo.jpg");
		}
		

		string url = string.Empty;	


		url = "http://www.shop.example/Upload/upload_sculpteo.php";
		WWW w = new WWW(url, form);
		
		bool temp = false;
		// Polls every frame. val reaches 99 once uploadProgress is about 0.995, and temp makes the
		// label switch to processing only once.
		while( w.isDone == false )
		{
			int val = Mathf.RoundToInt(w.uploadProgress*99);
			
			if(!temp && val >= 99)
			{
				(PrintShopMenu.instance ? PrintShopMenu.instance.UploadingText : PrintShopMenuWEB.instance.UploadingText).text = "DATA PROCESSING...";
				temp=true;
			}
			
			yield return new WaitForEndOfFrame();
		}
		
		yield return new WaitForEndOfFrame();
		
		if(!string.IsNullOrEmpty(w.error))
		{
			Debug.Log("Error = " +w.error);
		}
		
		if(!string.IsNullOrEmpty(w.text))
		{
			Debug.Log("Text = " +w.text);
		}
		
		// The result is set only on a clean reply; otherwise it stays empty and the check below
		// fails.
		if(string.IsNullOrEmpty(w.error) && !string.IsNullOrEmpty(w.text))
		{
			uploaded_pot_json = (Hashtable)MiniJSON.jsonDecode(w.text);
		}
		// Without a uuid in the reply, only a log line is printed and no page opens.
		if(uploaded_pot_json != null && uploaded_pot_json.ContainsKey ("uuid"))
		{
			print ("Going to http://www.sculpteo.com/gallery/design/ext/"+uploaded_pot_json["uuid"]);
			Application.OpenURL("http://www.sculpteo.com/gallery/design/ext/"+uploaded_pot_json["uuid"]);
		}	
		else
		{
			print("no json no uid");
		}
		

		yield return null;
	}
	
	
	/// <summary>
	/// Posts model_zip with X-Requested-With added to the form's own headers, which keeps its
	/// multipart content type. A reply with a uuid fires the success callback and asks for the
	/// price at scale 1.
	/// </summary>
	IEnumerator __UploadModel()
	{
		print("__UploadModel");
		OnBeginUpload();
		
		
		WWWForm form = new WWWForm();
		form.AddField("name", "Pot Geometry");
		form.AddField("unit", "cm");
		form.AddField("materials", "color_plastic");
		form.AddBinaryData("file", model_zip, "design_obj.zip");
	
		string url = string.Empty;	

		url = "http://www.sculpteo.com/en/upload_design/a/3D/";

		var headers = form.headers;
		headers.Add("X-Requested-With", "XMLHttpRequest");
		WWW w = new WWW(url, form.data, headers);
		
		bool temp = false;
		while( w.isDone == false )
		{
			int val = Mathf.RoundToInt(w.uploadProgress*99);

			if(!temp && val >= 99)
			{
				// Writes to PrintShopMenu.instance directly, with no PrintShopMenuWEB fallback, so
				// this path needs that menu.
				PrintShopMenu.instance.UploadingText.text = "DATA PROCESSING...";
				temp=true;
			}
			
			yield return new WaitForEndOfFrame();
		}
		
		yield return new WaitForEndOfFrame();
		
		if(string.IsNullOrEmpty(w.error) && !string.IsNullOrEmpty(w.text))
		{
			uploaded_pot_json = (Hashtable)MiniJSON.jsonDecode(w.text);
		
			// An "errors" key shows an alert and leaves the menu; the uuid check below still runs,
			// so without a uuid the failure callback fires as well.
			if(uploaded_pot_json != null && uploaded_pot_json.ContainsKey("errors"))
			{
				EtceteraBinding.showAlertWithTitleMessageAndButton("Uploading", "Something went wrong!", "OK");
				PrintShopMenu.instance.ExitToGame();
			}
		}

		if(uploaded_pot_json != null && uploaded_pot_json.ContainsKey("uuid"))
		{
			// GetPrice runs only when a success listener is attached.
			if(onUploadModelSuccessful != null)
			{
				onUploadModelSuccessful();
				
				GetPrice(1);
			}
		}
		else
		{
			if(onUploadModelFailed != null)
			{
				onUploadModelFailed();
			}
		}
		OnUploadSuccessful();
		yield return null;
	}

	
	/// <summary>
	/// Posts texture_zip the same way as the model archive; a uuid in the reply fires the success
	/// callback and opens checkout.
	/// </summary>
	IEnumerator __UploadTexture()
	{
		print("__UploadTexture");
		
		OnBeginUpload();
		
		WWWForm form = new WWWForm();
		form.AddField("name", "shop.example");
		form.AddBinaryData("file", texture_zip, "design_textured.zip");	
		
		bool temp = false;
		string url = string.Empty;
		
		url = "http://www.sculpteo.com/en/upload_design/a/3D/";
		
		var headers = form.headers;
		headers.Add("X-Requested-With", "XMLHttpRequest");
		WWW w = new WWW(url, form.data, headers);
		while( w.isDone == false )
		{
			// Progress is sampled before the frame wait and tested after it, so the processing
			// label shows one frame later than in the other loops.
			int val = Mathf.RoundToInt(w.uploadProgress*99);
			
			yield return new WaitForEndOfFrame();
			
			if(!temp && val >= 99)
			{
				PrintShopMenu.instance.UploadingText.text = "DATA PROCESSING...";
				temp=true;
			}
		}
		
		yield return new WaitForEndOfFrame();
		
		if(string.IsNullOrEmpty(w.error) && !string.IsNullOrEmpty(w.text))
		{
			uploaded_pot_json = (Hashtable)MiniJSON.jsonDecode(w.text);
		
			if(uploaded_pot_json != null && uploaded_pot_json.ContainsKey("errors"))
			{
				EtceteraBinding.showAlertWithTitleMessageAndButton("Uploading", "Something went wrong!", "OK");
				PrintShopMenu.instance.ExitToGame();
			}
		}
		
		if(uploaded_pot_json != null && uploaded_pot_json.ContainsKey("uuid"))
		{
			if(onUploadTextureSuccessful != null)
			{
				onUploadTextureSuccessful();
				
				// Checkout opens only when a success listener is attached, because GoToCheckout
				// needs the uuid checked above.
				GoToCheckout();
			}	
		}
		else
		{
			if(onUploadTextureFailed != null)
			{
				onUploadTextureFailed();
			}
		}
		
		yield return null;
	}
	
	void OnBeginUpload()
	{
		// An upload that fails leaves no result, so an earlier upload's uuid is never taken for it.
		uploaded_pot_json = null;
		(PrintShopMenu.instance ? PrintShopMenu.instance.UploadingText : PrintShopMenuWEB.instance.UploadingText).text = "UPLOADING...";
	}
	
	/// <summary>
	/// Logs one analytics event per known size, and none in the editor.
	/// </summary>
	void OnUploadSuccessful()
	{
		print("OnUploadSuccessful");
		if(!Application.isEditor)
		{
			if(print_scale == 0.5f)
			{
				FlurryAnalytics.logEvent("Drukarnia wyslany - maly", false);
			}
			if(print_scale == 1)
			{
				FlurryAnalytics.logEvent("Drukarnia wyslany - sredni", false);
			}
			if(print_scale == 1.5f)
			{
				FlurryAnalytics.logEvent("Drukarnia wyslany - duzy", false);
			}
		}
	}
	
	/// <summary>
	/// Opens the cart redirect for the last uploaded uuid with the scale at one decimal, e.g. 1
	/// gives "1.0" and 1.5 gives "1.5". uploaded_pot_json must hold a "uuid" entry.
	/// </summary>
	public void GoToCheckout()
	{
		Application.OpenURL(
				"http://www.sculpteo.com/en/embed/redirect/"+
				uploaded_pot_json["uuid"]+
				"?affiliate=YOUR_AFFILIATE_ID&click=cart&scale="+print_scale.ToString("0.0"));
	}
	
	/// <summary>
	/// price_loader lets only one price request run at a time; a call made while one is running is
	/// ignored. _PriceLoader clears the flag when the request ends, whatever the result.
	/// </summary>
	public void GetPrice(float size)
	{
		if(!price_loader)
		{
			price_loader = true;
			// Started by name, which passes size as the coroutine's single argument.
			StartCoroutine("_PriceLoader", size);
			
			EtceteraBinding.showActivityView();
		}	
	}
	
	IEnumerator _PriceLoader(float size)
	{
		WWWForm price_form = new WWWForm();
		// Needs uploaded_pot_json to hold a "uuid" entry, as it does after a successful model
		// upload.
		price_form.AddField("uuid", uploaded_pot_json["uuid"].ToString());
		price_form.AddField("scale", size.ToString());
	
	
		WWW w = new WWW("http://www.sculpteo.com/en/api/design/3D/price_by_uuid/", price_form);
		// Yielding the WWW resumes this coroutine once the request has finished.
		yield return w;
		
		// The raw reply text goes to the listener only on success. The flag and the activity view
		// are reset in every case.
		if(string.IsNullOrEmpty(w.error) && onPriceRecived != null && !string.IsNullOrEmpty(w.text))
		{
			onPriceRecived(w.text);
		}
		price_loader = false;
		EtceteraBinding.hideActivityView();
	}
}
