/*
 * Renders one row of a race leaderboard in Unity UI: rank, driver name, gap to the leader, speeds,
 * last lap time, places gained, lap number and points. Initialize blanks every text field and
 * resets the cached state. SetPosition followed by ConfigureAtPosition applies the rank-dependent
 * background and rank label. SetData runs on each update: it reloads the driver's static data only
 * when the car ID changes, then refreshes the timing and speed fields. The cached car ID, last
 * rank and points let unchanged text go unwritten.
 */
using UnityEngine;
using UnityEngine.UI;
using BelleBex;
using BelleBex.Data.Messages;
using BelleBex.Simulation;
using BelleBex.Simulation.CarBits;
using BelleBex.Data.Racecast;
using BelleBex.Config;
using TMPro;

namespace bellebex.raceview
{
    public class LeaderboardRow : MonoBehaviour
    {
        /// <summary>
        /// These are compared with driver.make by exact string equality in SetStaticData; any other
        /// value hides the make image.
        /// </summary>
        public static readonly string MAKE_CHEVROLET = "Chevrolet";
        public static readonly string MAKE_FORD = "Ford";
        public static readonly string MAKE_TOYOTA = "Toyota";

        public Graphic background;
        /// <summary>
        /// Colors cycle by rank: with two colors, rank 1 uses index 0, rank 2 uses index 1, and
        /// rank 3 uses index 0 again.
        /// </summary>
        public Color[] backgroundColors;
        public RectTransform rankParent;
        public TextMeshProUGUI rank;
        public TextMeshProUGUI driverName;
        public TextMeshProUGUI tol;
        public TextMeshProUGUI mph;
        public TextMeshProUGUI fastestMph;
        public TextMeshProUGUI averageMph;
        public TextMeshProUGUI lapTime;
        public TextMeshProUGUI startPos;
        public TextMeshProUGUI positionChange;
        public TextMeshProUGUI lapNumber;
        public TextMeshProUGUI points;
        public RectTransform playoffsCell;
        public RawImage carSide;
        public RawImage badge;
        public Image make;
        public Image chaseIcon;
        public Sprite makeFord;
        public Sprite makeChevrolet;
        public Sprite makeToyota;
        public Sprite chaseSprite;

        public enum RankColumnModes { CAR_SIDE, BADGE, NONE }
        private RankColumnModes _rankColumnMode = RankColumnModes.CAR_SIDE;

        /// <summary>
        /// Zero-based position that SetPosition assigns; Rank adds one to it.
        /// </summary>
        private int position = -1;
        /// <summary>
        /// The rank last written to the rank label; -1 forces the next ConfigureAtPosition or
        /// SetData to write it.
        /// </summary>
        private int _oldRank = -1;
        private System.Action<int> _onClickNotifyCarId;
        /// <summary>
        /// -1 means no points have been shown, so the first cup record found always writes its
        /// value.
        /// </summary>
        private int _pointsData = -1;

        private MsgRaceStatus prevRaceStatus;
        private MsgRaceStatus currentRaceStatus;
        private IRaceData currentRaceData;

        /// <summary>
        /// -1 means the row has no driver, which HasDriverData and OnClick check; SetData compares
        /// this with driver.carID to decide whether to reload static data.
        /// </summary>
        private int _carId = -1;

        /// <summary>
        /// Inserted between the whole and fractional parts by FormatTime and FormatMPH; the
        /// TextMeshPro rich-text tags draw the fraction as grey superscript.
        /// </summary>
        public string numberFractionJoiner = "<sup><color=#BBBBBB> ";
        public string emptyString = "-";

        public int Position { get { return position; } }

        public int Rank { get { return position + 1; } }

        public int CarId { get { return _carId; } }

        public string EmptyNumberFractionString { get { return emptyString + numberFractionJoiner + emptyString; } }

        public bool HasDriverData { get { return CarId >= 0; } }

        public RankColumnModes RankColumnMode
        {
            get => _rankColumnMode;
            // NONE hides both the badge and the car side; the setter needs both fields assigned.
            set
            {
                badge.gameObject.SetActive(value == RankColumnModes.BADGE);
                carSide.gameObject.SetActive(value == RankColumnModes.CAR_SIDE);
                _rankColumnMode = value;
            }
        }

        /// <summary>
        /// Position and the displayed text and textures are left as they are; only the caches are
        /// reset.
        /// </summary>
        public void ClearCachedData()
        {
            _carId = -1;
            _oldRank = -1;
            _pointsData = -1;
        }

        public void Initialize(System.Action<int> onClickNotifyCarId = null, RankColumnModes rankColumnMode = RankColumnModes.CAR_SIDE)
        {
            // Clearing first sets _oldRank to -1, so ConfigureAtPosition always rewrites the rank
            // label.
            ClearCachedData();
            _onClickNotifyCarId = onClickNotifyCarId;
            ConfigureAtPosition();
            driverName.text = emptyString;
            tol.text = emptyString;
            mph.text = emptyString;
            fastestMph.text = emptyString;
            averageMph.text = emptyString;
            lapTime.text = emptyString;
            startPos.text = emptyString;
            positionChange.text = emptyString;
            lapNumber.text = emptyString;
            points.text = emptyString;

            carSide.enabled = true;
            badge.enabled = true;
            make.enabled = false;
            // The playoffs cell is shown only when the config reports chase mode.
            playoffsCell.gameObject.SetActive(RVConfig.Instance.IsChaseMode);
            chaseIcon.enabled = false;
            RankColumnMode = rankColumnMode;
        }

        public void ConfigureAtPosition()
        {
            if (background != null)
            {
                background.enabled = backgroundColors.Length > 0;
                if (backgroundColors.Length > 0)
                {
                    background.color = backgroundColors[(Rank - 1) % backgroundColors.Length];
                }
            }
            if (Rank != _oldRank)
            {
                rank.text = Rank.ToString();
                _oldRank = Rank;
            }
        }

        public void OnClick()
        {
            // A click is forwarded only when a callback was given and the row holds a driver.
            if (_onClickNotifyCarId != null && CarId >= 0) _onClickNotifyCarId(CarId);
        }

        public void SetPosition(int i)
        {
            // The display is not refreshed here; ConfigureAtPosition or SetData has to follow.
            position = i;
        }

        public void SetStaticData(MsgDriverList.Driver driver)
        {
            // A null driver resets the caches but leaves the previous name, textures and start
            // position on screen.
            if (driver == null)
            {
                ClearCachedData();
                return;
            }

            _carId = driver.carID;
            driverName.text = driver.displayName;

            var strCarId = Car.IDToString(CarId);
            // Textures are looked up by the car ID string and the current race ID type; the
            // as-cast gives null when the result isn't a Texture2D.
            carSide.texture = RVResources.LoadTexture(LOCATION.CAR_SIDES, strCarId, RVConfig.Instance.getRaceIdTypeFromState()) as Texture2D;
            badge.texture = RVResources.LoadTexture(LOCATION.BADGES, strCarId, RVConfig.Instance.getRaceIdTypeFromState()) as Texture2D;
            make.enabled = true;
            if (string.IsNullOrEmpty(driver.make)) {
                make.enabled = false;
            } else if (driver.make == MAKE_CHEVROLET) {
                make.sprite = makeChevrolet;
            } else if (driver.make == MAKE_FORD) {
                make.sprite = makeFord;
            } else if (driver.make == MAKE_TOYOTA) {
                make.sprite = makeToyota;
            } else {
                make.enabled = false;
            }

            startPos.text = driver.startPos.ToString();

            chaseIcon.enabled = driver.chase;
        }

        public void SetData(MsgDriverList.Driver driver, IRaceData raceData, MsgRaceStatus raceStatus, float visibleWidth = float.MaxValue)
        {
            // Static data reloads only when the car ID changes, so a new name for the same car
            // appears only after ClearCachedData.
            if (CarId != driver.carID)
            {
                SetStaticData(driver);
            }

            currentRaceData = raceData;
            prevRaceStatus = currentRaceStatus;
            currentRaceStatus = raceStatus;

            string timingValue = null;

            // Places gained: start 5 at rank 2 gives "+3", start 2 at rank 5 gives "-3", and no
            // change gives "0".
            positionChange.text = (driver.startPos - Rank).ToString("+#;-#;0");

            if (Rank != _oldRank)
            {
                rank.text = Rank.ToString();
                _oldRank = Rank;
            }

            MsgRaceStatus.CarStatus carStatus = raceStatus.GetCarStatusByID(CarId);

            // The leader shows "-"; other cars show laps down such as "2L", or their time gap when
            // they are on the lead lap.
            if (Rank == 1)
            {
                timingValue = "-";
            }
            else
            {
                int laps = carStatus.LapsOffLeader;
                timingValue = laps > 0 ? laps + "L" : FormatTime(carStatus.tol);
            }

            tol.text = timingValue;

            // Speeds of 1 or less are shown as 0.
            mph.text = FormatMPH(carStatus.speed > 1 ? carStatus.speed : 0);

            CarStatsRacecastRecord.Car carStats = raceData.GetCarStats(CarId);
            // When stats or cup records are missing, the matching fields keep their previous text.
            if (carStats != null)
            {
                fastestMph.text = FormatMPH(carStats.topSpeed);
                averageMph.text = FormatMPH(carStats.averageSpeed);
            }

            LapInfoRacecastRecord.Car carLapInfo = raceData.GetCarLapInfo(CarId);
            timingValue = carLapInfo != null ? FormatTime(carLapInfo.lastLapTime) : emptyString;
            if (timingValue != lapTime.text)
            {
                lapTime.text = timingValue;
            }

            // Example: race lap 100 with the car 2 laps down shows 98.
            lapNumber.text = (raceStatus.lap - carStatus.LapsOffLeader).ToString();

            CupInfoRacecastRecord cupInfo = raceData.GetCupInfo();
            if (cupInfo != null)
            {
                CupInfoRacecastRecord.Car cupCar = cupInfo.GetCarByID(CarId);
                if (cupCar != null)
                {
                    if (_pointsData != cupCar.points)
                    {
                        _pointsData = cupCar.points;
                        points.text = _pointsData.ToString();
                    }
                }
            }
        }

        private string FormatTime(double s)
        {
            // The fraction is truncated to three digits: 12.3456 gives 12, then the joiner, then "
            // 345".
            return System.String.Format("{0:0}{1} {2:000}", (int)s, numberFractionJoiner, (int)((s * 1000) % 1000));
        }

        private string FormatMPH(double s)
        {
            // Same layout as FormatTime: 185.5 gives 185, then the joiner, then " 500".
            return System.String.Format("{0:0}{1} {2:000}", (int)s, numberFractionJoiner, (int)((s * 1000) % 1000));
        }
    }
}
