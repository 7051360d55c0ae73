/*
 * Runs a first-person player's interactions and a polaroid camera sequence. Each frame it casts a
 * ray from the head (child 0) to pick up, push, toggle or select objects on layers 8 to 11. Key 2
 * raises a polaroid camera model to the face and swaps to an aiming camera; Fire1 then renders a
 * square photo, asks the selected polaroid's PolaroidLevelScript whether its goal is met, and
 * lowers the camera. The photo is shown on a held polaroid until Fire1 slides it away, and a
 * successful selected polaroid then receives it. The flags takingPhotoMode,
 * polaroidAnimationPlaying, photoTaken and lookingAtPolaroids, together with pickUpTarget, decide
 * which branch of Update runs; the child indices fetched in Awake fix the hierarchy it expects.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using UnityStandardAssets.Cameras;
using System.IO;

public class PlayerScript : MonoBehaviour
{
    /// <summary>
    /// When true, the photo camera uses a 45 degree field of view with its image effects on, photos
    /// are cropped to the centre half, and every photo is logged with the head and camera
    /// transforms and saved as a PNG.
    /// </summary>
    public bool levelCreation;

    //polaroid calcs
    public GameObject selectedPolaroid;
    /// <summary>
    /// Transform currently parented to the head: either a picked-up object or the selected
    /// polaroid. Null means the hands are empty, and the raycast interaction only runs then.
    /// </summary>
    public Transform pickUpTarget;
    /// <summary>
    /// Rotation a held object is snapped to. Grip starts it from the body's rotation, Q and E turn
    /// its yaw, and roll is always forced to zero.
    /// </summary>
    Quaternion pickUpTargetRotation;
    Camera viewCamera;
    Camera photoCamera;
    Camera aimingCamera;
    /// <summary>
    /// Pivot of the polaroid camera model. Its local rotation is animated between identity, at the
    /// face, and 65 degrees about x, lowered.
    /// </summary>
    Transform polaroidCameraObject;
    /// <summary>
    /// True while the camera model is being raised or lowered; polMoveComplete marks the end of the
    /// first phase of either direction.
    /// </summary>
    bool polaroidAnimationPlaying;
    bool polMoveComplete;
    float polAnimationTimer;
    /// <summary>
    /// True while the selected polaroid is held up in view. Key 1 and layer-11 selection set it,
    /// and it is cleared once a taken photo is shown.
    /// </summary>
    bool lookingAtPolaroids;
    Texture2D lastPhoto;
    /// <summary>
    /// True while aiming through the polaroid. It also decides whether the next animation raises or
    /// lowers the camera model.
    /// </summary>
    public bool takingPhotoMode;
    bool photoSuccess;
    /// <summary>
    /// Model that shows the latest photo (child 3 of the head); its resting local position is (0,
    /// -0.055, 1.5).
    /// </summary>
    Transform lastPolaroid;
    /// <summary>
    /// True from the shot until the shown photo has slid away; while set it blocks raycast
    /// interaction, key 1 and key 2.
    /// </summary>
    bool photoTaken;
    /// <summary>
    /// Next number tried for a saved screenshot name; it is kept between saves so the search
    /// resumes where it stopped.
    /// </summary>
    int saveFileNameIndex;
    bool photoAnimationPlaying;
    bool tossPhoto;
    /// <summary>
    /// Set on the frame of a pickup so the same Fire1 press is not read as a drop by the
    /// held-object branch later in that Update; that branch clears it again.
    /// </summary>
    bool firstPickUpDelay;
    Canvas speechUI;
    Canvas interactingUI;
    Canvas photoUI;
    /// <summary>
    /// One entry of the matching array is picked at random per photo, so each needs at least one
    /// entry or the index is out of range.
    /// </summary>
    public string[] successStrings;
    public string[] failureStrings;
    public bool holdingObject;
    /// <summary>
    /// Copy of lookingAtPolaroids taken at the shot, because lookingAtPolaroids is cleared before
    /// the photo UI stops using it.
    /// </summary>
    bool selectedPhotoWasOutWhenPhotoWasTaken;

    public AudioClip cameraSound;

    private void Awake()
    {
        // Expects child 0 to be the head with the view camera, holding the photo camera (0),
        // aiming camera (1), polaroid camera model (2) and last polaroid (3). The canvases are
        // found by name, and the interaction and photo canvases start hidden.
        viewCamera = transform.GetChild(0).GetComponent<Camera>();
        photoCamera = transform.GetChild(0).GetChild(0).GetComponent<Camera>();
        aimingCamera = transform.GetChild(0).GetChild(1).GetComponent<Camera>();
        polaroidCameraObject = transform.GetChild(0).GetChild(2).transform;
        lastPolaroid = transform.GetChild(0).GetChild(3).transform;
        speechUI = GameObject.Find("Canvas_Speech&Pointer").GetComponent<Canvas>();
        interactingUI = GameObject.Find("Canvas_InteractWithPhysicsObject").GetComponent<Canvas>();
        interactingUI.enabled = false;
        photoUI = GameObject.Find("Canvas_PolaroidPhoto").GetComponent<Canvas>();
        photoUI.enabled = false;
    }

    // Use this for initialization
    void Start()
    {
        // The camera model starts hidden; it is shown only while it animates.
        TogglePolaroidCameraVisibility(false);

        // Configures the photo camera itself (head child 0, child 0), so level-creation shots get
        // a narrower view and the colour, vignette and grain effects.
        if (levelCreation)
        {
            transform.GetChild(0).GetChild(0).GetComponent<Camera>().fieldOfView = 45;
            transform.GetChild(0).GetChild(0).GetComponent<ColorCorrectionCurves>().enabled = true;
            transform.GetChild(0).GetChild(0).GetComponent<VignetteAndChromaticAberration>().enabled = true;
            transform.GetChild(0).GetChild(0).GetComponent<NoiseAndGrain>().enabled = true;
        }
        else
        {
            transform.GetChild(0).GetChild(0).GetComponent<Camera>().fieldOfView = 60f;
            transform.GetChild(0).GetChild(0).GetComponent<ColorCorrectionCurves>().enabled = false;
            transform.GetChild(0).GetChild(0).GetComponent<VignetteAndChromaticAberration>().enabled = false;
            transform.GetChild(0).GetChild(0).GetComponent<NoiseAndGrain>().enabled = false;
        }
    }
    /// <summary>
    /// Time after which the speech text is cleared; ThoughtsInMyHead sets it 5 seconds ahead.
    /// </summary>
    float textTimer;
    // Update is called once per frame
    bool stringChosen;
    void Update()
    {

        // Blanks the speech text on every frame once the timer has passed.
        if (Time.time > textTimer)
        {
            speechUI.transform.GetChild(3).GetChild(0).GetComponent<Text>().text = "";
        }

        // Interaction is only possible when not aiming, not holding the polaroid, with no photo
        // pending and nothing held.
        if ((!takingPhotoMode) && (!lookingAtPolaroids) && (!photoTaken) && (pickUpTarget == null))
        {
            // The mask sets bits 8 to 11 (256 + 512 + 1024 + 2048 = 3840), and the ray reaches 6
            // units along the head's forward.
            int layerMask = 1 << 8;
            layerMask = layerMask | 1 << 9;
            layerMask = layerMask | 1 << 10;
            layerMask = layerMask | 1 << 11;
            RaycastHit hit;
            if (Physics.Raycast(transform.GetChild(0).transform.position, transform.GetChild(0).transform.forward, out hit, 6, layerMask))
            {
                firstPickUpDelay = false;

                switch (hit.transform.gameObject.layer)
                {
                    //picup objects
                    case 8:
                        // The hit object must carry PickUpAbleScript. holdingObject is set so that
                        // key 1 cannot bring out the polaroid while an object is held.
                        if ((Input.GetButtonDown("Fire1")) && (!firstPickUpDelay))
                        {
                            hit.transform.GetComponent<PickUpAbleScript>().PickUpLittleBitch();
                            Grip(hit.transform);
                            firstPickUpDelay = true;
                            holdingObject = true;
                        }

                        break;
                    //push objects
                    case 9:
                        // Fire1 pushes the object away (forward true) and Fire2 pulls it toward
                        // the player (forward false).
                        if (Input.GetButtonDown("Fire1"))
                        {
                            hit.transform.GetComponent<PushAbleScript>().ScootLittleBitch(transform, true);
                        }
                        if (Input.GetButtonDown("Fire2"))
                        {
                            hit.transform.GetComponent<PushAbleScript>().ScootLittleBitch(transform, false);
                        }
                        break;
                    //switch objects
                    case 10:
                        if (Input.GetButtonDown("Fire1"))
                        {
                            hit.transform.GetComponent<SwitchScript>().ToggleSwitch();
                        }
                        break;
                    case 11:
                        // Only uncompleted polaroids can be selected. Any previously selected one
                        // goes back to its place first, and lookingAtPolaroids is set before Grip
                        // so that Grip applies the polaroid pose.
                        if ((Input.GetButtonDown("Fire1")) && (!hit.transform.GetComponent<PolaroidLevelScript>().completed))
                        {
                            if (selectedPolaroid != null)
                            {
                                selectedPolaroid.GetComponent<PolaroidLevelScript>().ReturnToOriginalLocation();
                            }
                            lookingAtPolaroids = true;
                            hit.transform.GetComponent<PolaroidLevelScript>().SelectPolaroid();
                            selectedPolaroid = hit.transform.gameObject;
                            Grip(selectedPolaroid.transform);
                        }
                        break;

                    //catch all
                    default:
                        Debug.Log("this shouldn't happen. Raycast check's layermask allowed a layer that isn't allowed through");
                        break;
                }




            }
        }



        // Key 2 starts either raising or lowering, depending on takingPhotoMode. It works with
        // empty hands or while holding the polaroid, but not during a running animation or a
        // pending photo.
        if (Input.GetKeyDown(KeyCode.Alpha2) && (!polaroidAnimationPlaying) && (!photoTaken))
        {
            if ((pickUpTarget == null) || (lookingAtPolaroids))
            {
                polaroidAnimationPlaying = true;
                polMoveComplete = false;
                TogglePolaroidCameraVisibility(true);
            }
        }


        if (polaroidAnimationPlaying)
        {
            //lering camera into polaroid
            if (!takingPhotoMode)
            {
                // Turns at 100 degrees per second; from the lowered 65 degrees this takes about
                // 0.65 s, followed by a 0.25 s pause before the cameras switch.
                polaroidCameraObject.localRotation = Quaternion.RotateTowards(polaroidCameraObject.localRotation, Quaternion.identity, 100f * Time.deltaTime);

                // Compares Euler angles to zero within 0.1 and starts the pause only once.
                if ((Vector3.Distance(polaroidCameraObject.localRotation.eulerAngles, Vector3.zero) < 0.1f) && (!polMoveComplete))
                {
                    polMoveComplete = true;
                    polAnimationTimer = Time.time + 0.25f;
                }

                if ((polMoveComplete) && (Time.time > polAnimationTimer))
                {
                    takingPhotoMode = true;
                    viewCamera.enabled = false;
                    aimingCamera.enabled = true;
                    TogglePolaroidCameraVisibility(false);
                    polaroidAnimationPlaying = false;
                }

            }
            else
            {
                // On the first lowering frame the view camera returns and a 0.25 s wait starts;
                // only after the wait does the model rotate back down to 65 degrees.
                if (!polMoveComplete)
                {
                    polMoveComplete = true;
                    viewCamera.enabled = true;
                    aimingCamera.enabled = false;
                    polAnimationTimer = Time.time + 0.25f;
                }

                if (Time.time > polAnimationTimer)
                {

                    //lowling camera out of polaroid
                    polaroidCameraObject.localRotation = Quaternion.RotateTowards(polaroidCameraObject.localRotation, Quaternion.Euler(new Vector3(65, 0, 0)), 100f * Time.deltaTime);

                    // Reaching 65 degrees ends aiming mode and the animation and hides the model.
                    if (Vector3.Distance(polaroidCameraObject.localRotation.eulerAngles, new Vector3(65, 0, 0)) < 0.1f)
                    {
                        takingPhotoMode = false;
                        TogglePolaroidCameraVisibility(false);
                        polaroidAnimationPlaying = false;
                    }
                }
            }



        }

        // A shot needs aiming mode with no animation running. The photo camera is enabled before
        // TakePicture renders it. CheckForCompletion runs while pickUpTarget still holds the
        // polaroid, because that is only cleared after the lowering ends.
        if (takingPhotoMode && (!polaroidAnimationPlaying) && (Input.GetButtonDown("Fire1")))
        {
            photoCamera.enabled = true;
            TakePicture();
            AudioSource.PlayClipAtPoint(cameraSound, transform.position);

            if (selectedPolaroid != null)
            {
                photoSuccess = selectedPolaroid.GetComponent<PolaroidLevelScript>().CheckForCompletion();
            }

            polaroidAnimationPlaying = true;
            polMoveComplete = false;
            TogglePolaroidCameraVisibility(true);

            photoTaken = true;
            stringChosen = false;

            // Records whether the polaroid was held up for this shot, so the success or failure
            // message only appears in that case.
            selectedPhotoWasOutWhenPhotoWasTaken = lookingAtPolaroids;


            // In level creation the head and photo-camera poses are logged so they can be copied
            // into a polaroid's target values.
            if (levelCreation)
            {
                Debug.Log("Player " + transform.position + " " + transform.GetChild(0).rotation.eulerAngles);
                Debug.Log("Cam " + transform.GetChild(0).GetChild(0).position + " " + transform.GetChild(0).GetChild(0).rotation.eulerAngles);
                SavePhoto();
            }
        }

        // Photo canvas child 3 holds the message panel and child 0 the heading text; both are
        // blank or hidden when no polaroid was held up.
        if (photoTaken)
        {
            photoUI.enabled = true;
            if (selectedPolaroid == null)
            {
                photoUI.transform.GetChild(3).gameObject.SetActive(false);
                photoUI.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "";
            }
            else
            {
                if (selectedPhotoWasOutWhenPhotoWasTaken)
                {
                    photoUI.transform.GetChild(3).gameObject.SetActive(true);
                    photoUI.transform.GetChild(0).gameObject.SetActive(true);
                    if (!stringChosen)
                    {

                        if (photoSuccess)
                        {
                            photoUI.transform.GetChild(3).GetChild(0).GetComponent<Text>().text = successStrings[Random.Range(0, successStrings.Length)];
                            photoUI.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Complete";
                            stringChosen = true;
                        }
                        else
                        {
                            photoUI.transform.GetChild(3).GetChild(0).GetComponent<Text>().text = failureStrings[Random.Range(0, failureStrings.Length)];
                            photoUI.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "Try again";
                            stringChosen = true;
                        }
                    }

                }
                else
                {
                    photoUI.transform.GetChild(3).gameObject.SetActive(false);
                    photoUI.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "";
                }
            }




            // Once the lowering finishes, the photo model appears and the selected polaroid is
            // hidden at the head's local origin, still parented there. Holding is released so that
            // Fire1 can start sliding the photo away.
            if (!polaroidAnimationPlaying)
            {
                lastPolaroid.GetComponent<MeshRenderer>().enabled = true;
                lookingAtPolaroids = false;

                if (selectedPolaroid != null)
                {
                    selectedPolaroid.GetComponent<MeshRenderer>().enabled = false;
                    selectedPolaroid.transform.localPosition = new Vector3(0, 0, 0);
                }
                pickUpTarget = null;
                if (Input.GetButtonDown("Fire1"))
                {
                    lastPolaroid.GetComponent<MeshRenderer>().enabled = false;
                    photoAnimationPlaying = true;
                    tossPhoto = false;
                }
            }


            if (photoAnimationPlaying)
            {

                if (tossPhoto)
                {
                    lastPolaroid.transform.localPosition = Vector3.MoveTowards(lastPolaroid.transform.localPosition, new Vector3(3, 0, 1.5f), 5f * Time.deltaTime);


                    if (Vector3.Distance(lastPolaroid.transform.localPosition, new Vector3(3, 0, 1.5f)) < 0.1f)
                    {
                        photoAnimationPlaying = false;
                        lastPolaroid.GetComponent<MeshRenderer>().enabled = false;
                        photoTaken = false;
                        lastPolaroid.transform.localPosition = new Vector3(0, -0.055f, 1.5f);

                        if (selectedPolaroid != null)
                        {
                            if (photoSuccess)
                            {
                                selectedPolaroid.GetComponent<PolaroidLevelScript>().ReturnToOriginalLocationLevelCompleted(lastPhoto);
                            }
                        }



                    }
                }
                else
                {
                    // The photo slides down to (0, -2.5, 1.5) at 5 units per second, about 0.5 s
                    // from its rest height. On arrival it returns to rest and photoTaken clears. A
                    // successful polaroid gets lastPhoto, which also clears selectedPolaroid
                    // through PolaroidLevelScript.
                    lastPolaroid.transform.localPosition = Vector3.MoveTowards(lastPolaroid.transform.localPosition, new Vector3(0, -2.5f, 1.5f), 5f * Time.deltaTime);

                    if (Vector3.Distance(lastPolaroid.transform.localPosition, new Vector3(0, -2.5f, 1.5f)) < 0.1f)
                    {
                        photoAnimationPlaying = false;
                        lastPolaroid.GetComponent<MeshRenderer>().enabled = false;
                        photoTaken = false;
                        lastPolaroid.transform.localPosition = new Vector3(0, -0.055f, 1.5f);

                        if (selectedPolaroid != null)
                        {
                            if (photoSuccess)
                            {
                                selectedPolaroid.GetComponent<PolaroidLevelScript>().ReturnToOriginalLocationLevelCompleted(lastPhoto);
                            }
                        }

                    }
                }
            }


        }
        else
        {
            photoUI.enabled = false;
        }





        // Key 1 toggles holding the selected polaroid. Putting it away hides it at the head's
        // local origin and empties the hands; it is blocked during a pending photo or while an
        // object is held.
        if (Input.GetKeyDown(KeyCode.Alpha1) && selectedPolaroid != null && !photoTaken && !holdingObject)
        {
            lookingAtPolaroids = !lookingAtPolaroids;
            selectedPolaroid.GetComponent<MeshRenderer>().enabled = lookingAtPolaroids;
            if (lookingAtPolaroids)
            {
                Grip(selectedPolaroid.transform);
            }
            else
            {
                pickUpTarget = null;
                selectedPolaroid.transform.localPosition = new Vector3(0, 0, 0);
            }

        }

        // Q/E rotation, dropping and the interaction canvas apply only to ordinary held objects;
        // the canvas stays hidden while the polaroid is held or nothing is.
        if (pickUpTarget != null)
        {
            if (!lookingAtPolaroids)
            {
                // Degrees per second of yaw; e.g. holding Q for 0.5 s adds 25 degrees.
                float rotateSpeed = 50;
                if (Input.GetKey(KeyCode.Q))
                {
                    pickUpTargetRotation = Quaternion.Euler(pickUpTargetRotation.eulerAngles.x, pickUpTargetRotation.eulerAngles.y + rotateSpeed * Time.deltaTime, 0);
                }
                if (Input.GetKey(KeyCode.E))
                {
                    pickUpTargetRotation = Quaternion.Euler(pickUpTargetRotation.eulerAngles.x, pickUpTargetRotation.eulerAngles.y - rotateSpeed * Time.deltaTime, 0);
                }

                // The stored rotation is only pushed onto the object once its PickUpAbleScript
                // counter exceeds 3.
                if (pickUpTarget.GetComponent<PickUpAbleScript>().counter > 3)
                {
                    pickUpTarget.transform.rotation = Quaternion.Euler(pickUpTargetRotation.eulerAngles.x, pickUpTargetRotation.eulerAngles.y, 0);
                }



                if ((Input.GetButtonDown("Fire1")) && (!firstPickUpDelay))
                {
                    pickUpTarget.GetComponent<PickUpAbleScript>().DropLittleBitch();
                    pickUpTarget = null;
                    holdingObject = false;
                }

                firstPickUpDelay = false;
                interactingUI.enabled = true;
            }
            else
                interactingUI.enabled = false;
        }
        else
            interactingUI.enabled = false;


    }

    /// <summary>
    /// Moves the target 1.5 units in front of the head before parenting it there, so it keeps that
    /// world position as a child of the head.
    /// </summary>
    void Grip(Transform target)
    {
        pickUpTarget = target;
        pickUpTarget.transform.position = transform.GetChild(0).transform.position + transform.GetChild(0).transform.forward * 1.5f;

        pickUpTargetRotation = transform.rotation;
        pickUpTarget.parent = transform.GetChild(0).transform;
        if (lookingAtPolaroids)
        {
            // Polaroids are laid face toward the view and lowered 0.055, matching the rest height
            // of the photo model.
            pickUpTarget.localRotation = Quaternion.Euler(90, 0, 180);
            pickUpTarget.transform.localPosition = pickUpTarget.transform.localPosition + new Vector3(0, -0.055f, 0);
        }
    }

    /// <summary>
    /// Renders the photo camera into a 1024 square render texture and reads it back, because
    /// ReadPixels copies from RenderTexture.active. It then keeps a centred square: all 1024 pixels
    /// normally, or 512 in level creation, starting at 512 - 256 = 256 on both axes. The result is
    /// stored in lastPhoto and shown on material 1 of the photo model.
    /// </summary>
    void TakePicture()
    {
        int resWidth = 1024;
        RenderTexture rt = new RenderTexture(resWidth, resWidth, 24);
        photoCamera.targetTexture = rt;
        photoCamera.Render();
        RenderTexture.active = rt;
        Texture2D screenShot = new Texture2D(resWidth, resWidth, TextureFormat.RGB24, false);
        screenShot.ReadPixels(new Rect(0, 0, resWidth, resWidth), 0, 0);

        int newHeight = Mathf.RoundToInt(screenShot.height * 1f);
        if (levelCreation)
        {
            newHeight = Mathf.RoundToInt(screenShot.height * 0.5f);
        }
        Texture2D crop = new Texture2D(newHeight, newHeight, TextureFormat.RGB24, false);
        crop.SetPixels(screenShot.GetPixels(resWidth / 2 - newHeight / 2, resWidth / 2 - newHeight / 2, newHeight, newHeight));

        // The active render texture and the camera target are cleared so that later rendering goes
        // back to the screen; the render texture and the full read-back are then freed.
        RenderTexture.active = null;
        photoCamera.targetTexture = null;
        Destroy(rt);
        Destroy(screenShot);

        crop.Apply();
        lastPhoto = crop;

        lastPolaroid.GetComponent<Renderer>().materials[1].SetTexture("_MainTex", crop);
        photoCamera.enabled = false;
    }

    /// <summary>
    /// Writes to the first free name, e.g. with Screenshot0 and Screenshot1 present it writes
    /// Screenshot2.png. The SavedScreenshots folder under the data path must already exist, or
    /// WriteAllBytes throws.
    /// </summary>
    void SavePhoto()
    {
        byte[] bytes = lastPhoto.EncodeToPNG();

        while (File.Exists(Application.dataPath + "/SavedScreenshots/" + "Screenshot" + saveFileNameIndex + ".png"))
        {
            saveFileNameIndex = saveFileNameIndex + 1;
        }
        System.IO.File.WriteAllBytes(Application.dataPath + "/SavedScreenshots/" + "Screenshot" + saveFileNameIndex + ".png", bytes);
    }

    /// <summary>
    /// Switches the first three children under the model's first child, so that object needs at
    /// least three children with mesh renderers.
    /// </summary>
    void TogglePolaroidCameraVisibility(bool visible)
    {
        for (int i = 0; i < 3; i++)
        {
            polaroidCameraObject.GetChild(0).GetChild(i).GetComponent<MeshRenderer>().enabled = visible;
        }
    }

    /// <summary>
    /// Lets other scripts show a line of thought for 5 seconds; Update blanks it afterwards.
    /// </summary>
    public void ThoughtsInMyHead(string text)
    {
        speechUI.transform.GetChild(3).GetChild(0).GetComponent<Text>().text = text;
        textTimer = Time.time + 5;

    }
}
