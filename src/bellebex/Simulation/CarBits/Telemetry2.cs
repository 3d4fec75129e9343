/*
 * Shows one car's floating telemetry board. It clones a prefab under a parent, caches the child
 * bars and text meshes by path, and styles the text and driver name once. UpdateCarStatus maps
 * fuel, speed and rpm onto bar widths and numbers and shows rank. UpdatePosition places the board
 * beside the car and moves the tip of a pointer triangle onto it. SetPointerTri builds that
 * triangle in place of the board's own mesh.
 */
using System;
using UnityEngine;
using BelleBex.Data.Messages;
using Log = BelleBex.Util.Log;

namespace BelleBex.Simulation.CarBits
{
    public class Telemetry2
    {
        /// <summary>
        /// Offset in the car's own axes; UpdatePosition rotates it with the car, so the board stays
        /// on the same side as the car turns.
        /// </summary>
        public Vector3 _offset = new Vector3(3.0f, 1.0f, 0.0f);
        public float max_speed = 200.0f;
        /// <summary>
        /// Speed bar range: empty at or below 50, full at or above 200, and 125 gives half width.
        /// </summary>
        public float min_speed = 50.0f;

        public float min_rpm = 2000f;
        public float max_rpm = 11000f;
        public float boardScale = 1f;
        public static float Alpha = 0.3f;
        public static float Beta = 0.5f;

        private Vector3 _target = Vector3.zero;
        private GameObject telemetryBoard;
        private GameObject _mphBar = null;
        private TextMesh _mphText;
        private GameObject _rpmBar = null;
        private TextMesh _rpmText;
        private GameObject _fuelBar = null;
        private TextMesh _rankText;
        private TextMesh _fuelText;
        private GameObject _steeringText;

        private string driverFirstName = string.Empty;
        private string driverLastName = string.Empty;
        /// <summary>
        /// Height of the pointer triangle's two base corners in the board's local space.
        /// </summary>
        private float pointerTopHeight = 2.15f;

        public Telemetry2(GameObject telemetryUI, GameObject parent, string firstName, string lastName)
        {
            // Each Find path below must exist in the prefab. A missing child makes Find return
            // null, the .gameObject access throws, and construction fails.
            telemetryBoard = UnityEngine.Object.Instantiate(telemetryUI);
            telemetryBoard.name = "telemetry";
            telemetryBoard.transform.parent = parent.transform;
            _mphBar = telemetryBoard.transform.Find("Telemetry_MPHBar").gameObject;

            GameObject mphObj = telemetryBoard.transform.Find("Telemetry_MPHNumberTag/Text").gameObject;
            _mphText = mphObj.GetComponent<TextMesh>();

            _rpmBar = telemetryBoard.transform.Find("Telemetry_RPMBar").gameObject;
            GameObject plainRpmTextObj = telemetryBoard.transform.Find("Telemetry_RPMNumber/Text").gameObject;
            _rpmText = plainRpmTextObj.GetComponent<TextMesh>();

            GameObject rankObj = telemetryBoard.transform.Find("Telemetry_Rank/Text").gameObject;
            _rankText = rankObj.GetComponent<TextMesh>();

            _fuelBar = telemetryBoard.transform.Find("Telemetry_FuelBar").gameObject;
            GameObject fuelObj = telemetryBoard.transform.Find("Telemetry_FuelNumber/Text").gameObject;
            _fuelText = fuelObj.GetComponent<TextMesh>();

            _steeringText = telemetryBoard.transform.Find("Telemetry_SteeringNumber").gameObject;
            _steeringText.SetActive(false);

            TextMesh[] objects = telemetryBoard.GetComponentsInChildren<TextMesh>();

            foreach (TextMesh tm in objects)
            {
                // A TextMesh font size of 0 uses the font's default size.
                tm.fontSize = 0;
                tm.fontStyle = FontStyle.Normal;
            }

            //make the telemetry text slightly alpha
            ChangeFontAlpha(0.7f);
            driverFirstName = firstName;
            driverLastName = lastName;
            ChangeHeadShot(driverFirstLastNameToTextureName());
            ChangeDriverName3DText();


            // Runs last, once the board exists and is parented, replacing its mesh with the
            // pointer triangle.
            SetPointerTri();
        }

        public bool Visible
        {
            get { return telemetryBoard.activeSelf; }

            set
            {
                telemetryBoard.SetActive(value);
                if (value)
                {
                    _steeringText.SetActive(false);
                }

            }
        }

        public void FaceCamera(Camera camera)
        {
            telemetryBoard.transform.LookAt(camera.transform);
        }

        public void UpdatePosition(Transform carTransform)
        {
            // TransformDirection applies only the car's rotation, not its scale, to the offset.
            Vector3 rotatedOffset = carTransform.TransformDirection(_offset);
            telemetryBoard.transform.position = carTransform.position + rotatedOffset;

            Vector3 carLoc = carTransform.position;
            // The car position is taken into the board's local space using the board's current
            // rotation, so a later turn of the board is reflected only on the next call.
            _target = telemetryBoard.transform.InverseTransformPoint(carLoc);

            UpdatePointerTri();

        }

        /// <summary>
        /// Only fuel, rank, speed and rpm are displayed; steering angle and the other status fields
        /// are ignored.
        /// </summary>
        public void UpdateCarStatus(MsgRaceStatus.CarStatus carStatus)
        {
            UpdateFuel(carStatus.fuel);
            UpdateRank(carStatus.rank);
            UpdateMPHBar((float)carStatus.speed);
            UpdateRPMBar(carStatus.rpm);
        }


        private void UpdateRank(int rank)
        {

            _rankText.text = rank.ToString();
        }

        private void UpdateFuel(int fuel)
        {
            try
            {
                // The cast applies to the difference before dividing, so the division is floating
                // point; a value midway between MIN_FUEL and MAX_FUEL gives half width.
                float scaleValue = (float)(fuel - MsgRaceStatus.CarStatus.MIN_FUEL) / (MsgRaceStatus.CarStatus.MAX_FUEL - MsgRaceStatus.CarStatus.MIN_FUEL);
                scaleValue = Mathf.Clamp01(scaleValue);

                _fuelBar.transform.localScale = new Vector3(scaleValue, 1, 1);
                // The label shows the raw value with a percent sign, even when the bar has been
                // clamped.
                _fuelText.text = fuel + "%" ;
            }
            catch (Exception e)
            {
                Log.Error("Telemetry::UpdateMPHBar: ", e.ToString());
                return;
            }
        }

        private void UpdateMPHBar(float speed)
        {

            try
            {
                float scaleValue = (speed - min_speed) / (max_speed - min_speed);
                scaleValue = Mathf.Clamp01(scaleValue);

                // Only the x scale changes, so the bar grows along its own width from its pivot.
                _mphBar.transform.localScale = new Vector3(scaleValue, 1, 1);
                int speedInt = (int)speed;
                _mphText.text = speedInt.ToString();
            }
            catch (Exception e)
            {
                Log.Error("Telemetry::UpdateMPHBar: ", e.ToString());
                return;
            }
        }

        private void UpdateRPMBar(float rpm)
        {

            try
            {
                float scaleValue = (rpm - min_rpm) / (max_rpm - min_rpm);
                scaleValue = Mathf.Clamp01(scaleValue);

                _rpmBar.transform.localScale = new Vector3(scaleValue, 1, 1);
                int rpmInt = (int)rpm;

                _rpmText.text = "" + rpmInt;
            }
            catch (Exception e)
            {
                // Any exception is logged, and the bar and label keep whatever they had before the
                // failing step.
                Log.Error("Telemetry::UpdateRPMBar: ", e.ToString());
                return;
            }
        }

        private void SetPointerTri()
        {

            Mesh mesh = telemetryBoard.GetComponent<MeshFilter>().mesh;
            mesh.Clear();
            // Reading the filter's mesh made a copy for this board; it is replaced below.
            UnityEngine.Object.Destroy(mesh);

            mesh = new Mesh();

            Vector3[] vertices = new Vector3[3];
            Vector2[] uv = new Vector2[3];
            int[] triangles = new int[3];

            //up to board plane -- Far value should be farther than back of board
            float carOffset = -0.1f;
            // Vertex 0, the tip, starts at the board origin and is moved onto the car by each
            // UpdatePosition. The base corners sit at plus and minus 0.5 at pointerTopHeight, all
            // at z -0.1.
            float baseWidth = 1;

            vertices[0].x = 0;
            vertices[0].y = 0;
            vertices[0].z = carOffset;

            vertices[1].x = baseWidth / 2;
            vertices[1].y = pointerTopHeight;
            vertices[1].z = carOffset;

            vertices[2].x = -baseWidth / 2;
            vertices[2].y = pointerTopHeight;
            vertices[2].z = carOffset;

            triangles[0] = 0;
            triangles[1] = 1;
            triangles[2] = 2;

            mesh.vertices = vertices;
            mesh.triangles = triangles;

            // All three UVs stay at (0,0), so the whole triangle samples one point of the board's
            // texture.
            mesh.uv = uv;

            telemetryBoard.GetComponent<MeshFilter>().mesh = mesh;
        }

        private void UpdatePointerTri()
        {
            Mesh mesh = telemetryBoard.GetComponent<MeshFilter>().mesh;

            //Some reason vertices does not return reference
            Vector3[] vertices = mesh.vertices;
            // Only the tip moves; the base stays fixed on the board, so the triangle stretches to
            // reach the car.
            vertices[0] = _target;
            mesh.vertices = vertices;
        }

        private void ChangeFontAlpha(float alpha)
        {
            try
            {
                // Only the driver-name label's font is looked up, but the color is set on that
                // font's material, so it reaches everything drawn with that material, not just
                // this label.
                GameObject textObj = telemetryBoard.transform.Find("Telemetry_DriverName/Text").gameObject;
                TextMesh text = textObj.transform.GetComponent<TextMesh>();

                //font color is set per-material so we cannot alter all at once
                text.font.material.color = new Color(1f, 1f, 1f, alpha);
            }
            catch (Exception e)
            {
                // Failure is logged and construction continues with the existing color.
                Log.Error("font material not found:", e.ToString());
            }
        }

        private void ChangeHeadShot(string driverName)
        {
            
        }
        private void ChangeDriverName3DText()
        {
            Transform driverNameText = telemetryBoard.transform.Find("Telemetry_DriverName/Text");
            GameObject driverNameTextMesh = driverNameText != null ? driverNameText.gameObject : null;

            if (driverNameTextMesh != null)
            {
                // Sets the label text; the size adjustment that follows reads the same short-name
                // string.
                driverNameTextMesh.GetComponent<TextMesh>().text = driverFirstLastNameTo3DMeshText();
            }

            AdjustDriverName3DTextLoc();
        }

        private string driverFirstLastNameToTextureName()
        {
            //i.e - lastname_firstname
            string driverTextureName = driverLastName.ToLower() + "_" + driverFirstName.ToLower();
            return driverTextureName;
        }

        private string driverFirstLastNameTo3DMeshText()
        {
            // If either part is empty, the label is empty rather than a lone initial or surname.
            if(driverFirstName.Length <= 0 || driverLastName.Length <= 0)
            {
                return string.Empty;
            }

            //F. Lastname
            string driverNameShort = driverFirstName[0] + ". " + driverLastName;

            return driverNameShort;
        }

        private void AdjustDriverName3DTextLoc()
        {
            string driverName = driverFirstLastNameTo3DMeshText();
            int driverNameLength = driverName.Length;

            //names longer than 11 characters are shrunk to fit
            int limitForSecondRow = 11;
            float normalSize = 0.127f;

            GameObject driverNameTextMesh = telemetryBoard.transform.Find("Telemetry_DriverName/Text").gameObject;

            if (driverNameLength > limitForSecondRow)
            {
                // Scales the character size by 11 over the length. A 22-character name gets 0.5 *
                // 0.127 = 0.0635, so the label stays about as wide as 11 normal characters.
                float adjustment = ((float)limitForSecondRow / driverNameLength);
                driverNameTextMesh.GetComponent<TextMesh>().characterSize = adjustment * normalSize;

            }
            else
            {
                // Names of 11 characters or fewer, including the empty name, use the normal size.
                driverNameTextMesh.GetComponent<TextMesh>().characterSize = normalSize;

            }
        }

    }
}
