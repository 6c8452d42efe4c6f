/*
 * Manages a fixed number of saved car designs, one slot per index, as PNG images plus PlayerPrefs
 * keys. Awake picks the slot count and starts LoadThumbs, which reads each slot's image into
 * myThumb and isWIP and then shows carIndex. ShowCar pages through the slots, and LoadCar hands
 * the chosen slot to the editor scripts. Saving writes the camera's render to PNG files through
 * SaveTexture; saving the crew, discarding or deleting each clears thumbsLoaded and reruns
 * LoadThumbs. myThumb and isWIP must hold at least carVolume entries, because every slot index up
 * to carVolume-1 is written.
 */
using UnityEngine;
using System; 
using System.IO;
using System.Collections;

[System.Serializable]
public class PSfileManager : MonoBehaviour
{
	public bool thumbsLoaded;
	public bool carLoaded;
	/// <summary>
	/// Slot currently shown or edited; ShowCar keeps it between 0 and carCount.
	/// </summary>
	public int carIndex;
	public int carVolume;
	/// <summary>
	/// After LoadThumbs this holds carVolume-1, the highest slot index, not the number of filled
	/// slots; that number goes to the carCount PlayerPref instead.
	/// </summary>
	public int carCount;
	public Texture defaultThumb;
	public Texture defaultTexture;
	public Texture[] myThumb;
	public Texture myTexture;
	public Material carThumbMaterial;
	public Material carBodyBase;
	public Material carBodyMaterial;
	public GameObject baseLayer;
	public GameObject crewLayer;
	public GameObject myCar;
	public GameObject trunkFin;
	public GameObject[] myWheel;
	/// <summary>
	/// True for a slot whose image file loaded, false for an empty slot.
	/// </summary>
	public bool[] isWIP;
	public Camera cam;
	public RenderTexture rTexture;
	public Texture2D textureToPNG;
	public Texture2D buttonTexture;
	public Material sponsoredCarMaterial;
	
	//be sure to import references to other scripts
	public PScontrol PScontrol;
	public PSmenus PSmenus;
	public PScarControl PScarControl;
	public PScarName PScarName;
	public HardwarePicker HardwarePicker;
	public NumberPicker NumberPicker;
	public DetailsMenu DetailsMenu;
	
	public virtual void  Awake ()
	{
		// The presence of this key, not its value, gives ten slots; without it there are two.
		if (PlayerPrefs.HasKey("pitcrewtitans.paintshop.10CarGarage"))
		{
			carVolume = 10;
		}
		else
		{
			carVolume = 2;
		}
		carBodyBase.color = Color.gray;
		StartCoroutine(LoadThumbs());
	}
	
	public virtual IEnumerator  LoadThumbs ()
	{
		int carTally = 0;
		int n=0;
		while(n<carVolume)
		{
			// In the editor the images sit in a CustomCars subfolder; on a device they sit
			// directly in persistentDataPath, the same layout SaveTexture and DeleteCar use.
			string thumbPath = Application.persistentDataPath;
			if(Application.isEditor)
			{
				thumbPath += ("/CustomCars/userCar_Complete_"+n+".png");
			}
			else
			{
				thumbPath = (Application.persistentDataPath+"/"+"userCar_Complete_"+n+".png");
			}
			WWW imageRequest = new WWW ("file://"+thumbPath);
			// Yielding the request pauses the coroutine until the file read finishes, so its error
			// and data are ready below.
			yield return imageRequest;
			// A thumbnail from an earlier pass that no opened design has freed is freed here.
			if(myThumb[n]!=null && myThumb[n]!=defaultThumb)
				Destroy(myThumb[n]);
			// A missing file produces an error, which marks the slot as empty.
			if(imageRequest.error != null)
			{
				myThumb[n] = defaultThumb;
				isWIP[n] = false;
				imageRequest.Dispose();
			}
			else
			{
				isWIP[n] = true;
				Texture2D tex = new Texture2D(512, 512, TextureFormat.PVRTC_RGB4, false);
				imageRequest.LoadImageIntoTexture(tex);
				myThumb[n] = tex;
				imageRequest.Dispose();
				imageRequest = null;
				// The customCarID_ keys list filled slots densely: with slots 0 and 3 filled,
				// customCarID_0=0, customCarID_1=3, and the carCount PlayerPref becomes 2.
				PlayerPrefs.SetInt(("customCarID_"+carTally),n);
				carTally++;
			}
			carCount = n;
			n++;
		}
		PlayerPrefs.SetInt("carCount",carTally);
		// Only after every slot is read does the car switch to the thumbnail material and show
		// carIndex.
		myCar.renderer.material = carThumbMaterial;
		trunkFin.renderer.material = carThumbMaterial;
		ShowCar(carIndex);
		thumbsLoaded = true;
		this.PSmenus.CheckPosts();
	}
	
	public virtual void  LoadCar ( int carToLoad  )
	{
		// A slot without the saved-design key starts every editor from its defaults; otherwise
		// each editor restores its saved values for carIndex.
		if(!PlayerPrefs.HasKey(("userCar_"+carToLoad+"_isWIP")))
		{
			this.PScarControl.InitializeColor();
			this.PScarName.InitializeName();
			this.HardwarePicker.InitializeHardware();
			this.NumberPicker.InitializeNumber();
			this.DetailsMenu.DiscardLayers();
		}
		else
		{
			this.PScarControl.LoadColor(carIndex);
			this.PScarName.LoadName(carIndex);
			this.HardwarePicker.LoadHardware(carIndex);
			this.NumberPicker.LoadNumber(carIndex);
			this.DetailsMenu.LoadLayers(carIndex);
		}
		myCar.renderer.material = carBodyMaterial;
		trunkFin.renderer.material = carBodyMaterial;
		ShowWheels(carBodyMaterial);
		carLoaded = true;
		// Thumbnails are freed once a design is opened for editing. Every path back to the browser
		// calls LoadThumbs, which rebuilds them. The shared default thumbnail is kept for empty slots.
		for(int i=0;i<myThumb.Length;i++)
		{
			if(myThumb[i]!=null && myThumb[i]!=defaultThumb)
				Destroy(myThumb[i]);
		}
	}
	
	public virtual void  ShowCar ( int nextCar  )
	{
		// Wraps around: with ten slots carCount is 9, so -1 shows slot 9 and 10 shows slot 0.
		if( nextCar < 0 )
		{
			nextCar = carCount;
		}
		else if( nextCar > carCount )
		{
			nextCar = 0;
		}
		carIndex = nextCar;
		carThumbMaterial.mainTexture = myThumb[carIndex];
		// Filled slots give the wheels the thumbnail material; empty slots give them the body
		// material.
		if(isWIP[nextCar])
		{
			ShowWheels(carThumbMaterial);
		}
		else
		{
			ShowWheels(carBodyMaterial);
		}
	}
	
	public virtual IEnumerator  SaveCompleteCar ()
	{
		// SaveTexture does all its work during the call; yielding its int result only pauses the
		// coroutine for a frame before the editor states are saved.
		yield return SaveTexture("userCar_Complete_");
		this.PScarControl.SaveColor(carIndex);
		this.PScarName.SaveName(carIndex);
		this.HardwarePicker.SaveHardware(carIndex);
		this.NumberPicker.SaveNumber(carIndex);
		StartCoroutine(this.DetailsMenu.SaveLayers(carIndex));
		// Marks the slot as saved, which LoadCar checks, and removes this slot's didPost_ and
		// didTweet_ keys.
		PlayerPrefs.SetInt(("userCar_"+carIndex+"_isWIP"),1);
		PlayerPrefs.DeleteKey(("didPost_"+carIndex));
		PlayerPrefs.DeleteKey(("didTweet_"+carIndex));
	}
	
	public virtual IEnumerator  SaveCompleteCrew ()
	{
		// The crew planes are shown only for the capture and hidden again after it.
		this.PScarName.ToggleCrewPlanes(true);
		yield return SaveTexture("userCrew_Complete_");
		this.PScarName.ToggleCrewPlanes(false);
		// Going back to menu 0 and reloading the thumbnails makes the slot images reflect the new
		// files.
		this.PScontrol.menuIndex = 0;
		thumbsLoaded = false;
		StartCoroutine(LoadThumbs());
	}
	
	public virtual void  DiscardChanges ()
	{
		this.PScarControl.InitializeColor();
		this.PScarName.InitializeName();
		this.HardwarePicker.InitializeHardware();
		this.NumberPicker.InitializeNumber();
		this.DetailsMenu.DiscardLayers();
		this.PScontrol.menuIndex = 0;
		thumbsLoaded = false;
		StartCoroutine(LoadThumbs());
	}
	
	public virtual int SaveTexture ( string fileName  )
	{
		// Pixels are read from rTexture after the camera renders: the 512x512 read is the full
		// image, and the 96x64 region starting at (196,183) becomes the button image.
		cam.Render();
		RenderTexture.active = rTexture;
		textureToPNG = new Texture2D(512,512,TextureFormat.RGB24,false);
			buttonTexture = new Texture2D(96,64,TextureFormat.RGB24,false);
		textureToPNG.ReadPixels(new Rect(0, 0, 512, 512), 0, 0);
		buttonTexture.ReadPixels(new Rect(196,183,96,64),0,0);
		RenderTexture.active = null;
		textureToPNG.Apply();
		buttonTexture.Apply();
		byte[] textureToWrite = textureToPNG.EncodeToPNG();
		// Each temporary texture is destroyed right after encoding, so repeated saves do not pile
		// them up.
		Destroy(textureToPNG);
		byte[] buttonToWrite = buttonTexture.EncodeToPNG();
		Destroy(buttonTexture);
		string myButtonTexturePath = null;
		string myTexturePath = Application.persistentDataPath;
		
		if(!Application.isEditor)
		{
			myButtonTexturePath = (Application.persistentDataPath+"/"+"buttonTexture_"+carIndex+".png");
			myTexturePath = (Application.persistentDataPath+"/"+fileName+carIndex+".png");
		}
		else
		{
	        myButtonTexturePath = (myTexturePath+"/CustomCars/"+"buttonTexture_"+carIndex+".png");
	        myTexturePath = (myTexturePath+"/CustomCars/"+fileName+carIndex+".png");
		}
		File.WriteAllBytes(myTexturePath, textureToWrite);
		// Only car saves write the button image, named buttonTexture_ plus carIndex.
		if(fileName == "userCar_Complete_")
		{
			File.WriteAllBytes(myButtonTexturePath, buttonToWrite);
		}
		else
		{
			//IN ORDER TO PROPERLY UPDATE TEXTURE, ADD 1 TO SIGNAL NEW LOAD REQUIRED
			PlayerPrefs.SetInt(("UpdatedCrewTexture_"+carIndex),1);
		}
		// rTexture is left active after saving, and the return value is always 1.
		RenderTexture.active = rTexture;
		return 1;
	}
	
	public virtual void  DeleteCar ( int carToDelete  )
	{
		string carFilePath = Application.persistentDataPath;
		string crewFilePath = Application.persistentDataPath;
		string buttonFilePath = Application.persistentDataPath;
		if(!Application.isEditor)
		{
			carFilePath = (Application.persistentDataPath+"/"+"userCar_Complete_"+carToDelete+".png");
			crewFilePath = (Application.persistentDataPath+"/"+"userCrew_Complete_"+carToDelete+".png");
			buttonFilePath = (Application.persistentDataPath+"/"+"buttonTexture_"+carToDelete+".png");
		}
		else
		{
	        carFilePath = (carFilePath+"/CustomCars/"+"userCar_Complete_"+carToDelete+".png");
	        crewFilePath = (crewFilePath+"/CustomCars/"+"userCrew_Complete_"+carToDelete+".png");
	        buttonFilePath = (buttonFilePath+"/CustomCars/"+"buttonTexture_"+carToDelete+".png");
		}
		// Any of these files may be absent, because a slot can hold a car without a crew image.
		File.Delete(carFilePath);
		File.Delete(crewFilePath);
		File.Delete(buttonFilePath);
		PlayerPrefs.DeleteKey(("userCar_"+carToDelete+"_isWIP"));
		this.DetailsMenu.DeleteSavedLayers(carToDelete);
		// Clearing the flag now keeps ShowCar's wheel choice correct for this slot until
		// LoadThumbs reaches it.
		isWIP[carToDelete] = false;
		thumbsLoaded = false;
		StartCoroutine(LoadThumbs());
	}
	
	public virtual void  ShowWheels ( Material wheelMaterial  )
	{
		// Each wheel gets the same material, so every myWheel entry must be set.
		for(int i=0;i<myWheel.Length;i++)
		{
			myWheel[i].renderer.material = wheelMaterial;
		}
	}
	
	public virtual void  SubmitMyCar ()
	{
		string carFilePath = null;
		if(!Application.isEditor)
		{
			carFilePath = (Application.persistentDataPath+"/"+"userCar_Complete_"+carIndex+".png");
		}
		else
		{
	        carFilePath = (Application.persistentDataPath+"/CustomCars/"+"userCar_Complete_"+carIndex+".png");
		}
	}
}
