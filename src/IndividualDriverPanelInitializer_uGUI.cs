using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using BelleBex.Simulation.CarBits;
using BelleBex;
using BelleBex.Config;
using bellebex.simulation;

public class IndividualDriverPanelInitializer_uGUI : MonoBehaviour 
{
	public RawImage HeadShot;
	public TextMeshProUGUI NameLabel;
	public TextMeshProUGUI CarNumberLabel;
	public RawImage Car;
	public TextMeshProUGUI TrackHeaderLabel;
	public TextMeshProUGUI Attr1;
	public TextMeshProUGUI Val1;
	public TextMeshProUGUI Attr2;
	public TextMeshProUGUI Val2;
	public OnPressShare ShareButton;
	
	FeaturedDriverSeasonData _driverData;
	

	public void Awake() // ensure this starts as null in case the gameObject begins as active/enabled
	{
		// Clears textures left from the scene so an old image never shows before loading.
		HeadShot.texture = null;
		Car.texture = null;
	}

	public void Initialize(FeaturedDriverSeasonData driverData)
	{
		// Same reference means the panel already shows this driver, so the texture loads are
		// skipped.
		if(_driverData == driverData)
		{
			//there is no work to do!
			return;
		}
		
		SetupHeader(driverData);
		SetupFooter(driverData);
		
		// Load the headshot
		HeadshotTextureLoader.Load(HeadShot, driverData.CarNum, BelleBex.RACE_ID_TYPE.FEATURED_DRIVERS_RACE_ID);
		
		// Load the pit car
		LoadPitCar(driverData.CarNum, BelleBex.RACE_ID_TYPE.FEATURED_DRIVERS_RACE_ID);

		// cache this driver data
		_driverData = driverData;
	}

	// Car has already been setup, Texture is a member of the free move camera package
    void LoadPitCar(string carNum, RACE_ID_TYPE raceIDType)
	{
		Texture2D carTexture = RVResources.LoadPitCar( carNum, raceIDType );
		// A missing texture clears the image, so the previous driver's car is not shown.
		Car.texture = carTexture;
	}
	
	void SetupHeader(FeaturedDriverSeasonData seasonData)
	{
		NameLabel.text = seasonData.Name;

		FeaturedDriversData trackDriversData = FeaturedDriversData.Instance;
		// Header reads the shared featured-drivers track name and year, not the driver data.
		TrackHeaderLabel.text = string.Format("{0} {1} STATS", trackDriversData.TrackName, trackDriversData.Year);
		CarNumberLabel.text = seasonData.CarNum;
	}

	void SetupFooter(FeaturedDriverSeasonData seasonData)
	{
		Attr1.text = seasonData.Attr1;
		Val1.text = seasonData.Val1;

		Attr2.text = seasonData.Attr2;
		Val2.text = seasonData.Val2;

        ShareButton.ShareContent = BuildShareText(seasonData);
        ShareButton.OptionalAndroidShareTexturePath = BuildCarUrl(seasonData.CarNum);
        ShareButton.CarNumber = seasonData.CarNum;
    }

    public string BuildShareText(FeaturedDriverSeasonData seasonData)
    {
        // The config string takes {0} as car number and {1} as driver name.
        return String.Format(RVConfig.Instance.GetSettingString("strings.share.driversShareText"), seasonData.CarNum, seasonData.Name);
    }

    public string BuildCarUrl(string carID)
    {
        // Get the url pieces better
        string stPath = RVConfig.Instance.ResolveURLFromKey("assets.pitcars", "configRoot") + carID + "_" + RVConfig.Instance.GetSchemeName(BelleBex.Simulation.CarBits.Car.StringToID(carID), BelleBex.RACE_ID_TYPE.FEATURED_DRIVERS_RACE_ID) + ".png";

        // Figure out the encoded file path
        string stFileName = "c_" + WWWExt.HashURL(stPath);
        string stLocalPath = "content://" + WWWExt.persistentDataPath + stFileName;

        return stLocalPath;
    }
}
