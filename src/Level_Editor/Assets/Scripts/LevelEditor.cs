/*
 * Runs a Unity level editor. Start loads an XML template and can load an existing level into the
 * scene, and OnGUI then lets the user clone, select, drag, nudge, rotate, scale, copy, group and
 * delete objects. Update only records whether the left and right mouse buttons are held, and OnGUI
 * reads those flags to choose the axis or direction for the R, S and D keys. The current selection
 * lives in the EditableObject field, and nine text-field strings mirror its transform so values
 * can be typed and applied. Saving builds a path from EditLevel_ID, asks before overwriting, and
 * rewrites the template's Level node from every EditableObject component before writing the file.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

public class LevelEditor : MonoBehaviour
{
    /// <summary>
    /// Parent used for multi-selection: objects clicked in multi-select mode are parented to it, so
    /// dragging in move-group mode moves them all together. Ending move-group detaches them and
    /// puts it back at the origin.
    /// </summary>
    private GameObject Group;

    /// <summary>
    /// Reused by the mouse-down raycast in OnGUI to find the clicked object.
    /// </summary>
    private Ray ray;
    private RaycastHit hit;

    /// <summary>
    /// Text-field buffers for the selection's transform, kept as strings so partial input can be
    /// typed. Every path that changes the transform rewrites them, and clearing or deleting the
    /// selection resets all nine to "0".
    /// </summary>
    private string Position_x, Position_y, Position_z;
    private string Rotation_x, Rotation_y, Rotation_z;
    private string Scale_x, Scale_y, Scale_z;
    /// <summary>
    /// Set by SaveFile just before checkFile and FindObjectsInGame read it.
    /// </summary>
    private string FilePath = string.Empty;

    /// <summary>
    /// Template document loaded in Start. FindObjectsInGame clears and refills its Level node on
    /// each save, so the same document is reused for every file written.
    /// </summary>
    private XmlDocument xml;
    private XmlAttribute attrib;    	

    /// <summary>
    /// Holds the EditableObject component added most recently.
    /// </summary>
    private EditableObject edt;

    /// <summary>
    /// Move-group and multi-select are kept mutually exclusive: turning either on through its
    /// button turns the other off.
    /// </summary>
    private bool doMoveGroup = false;
    private bool doSelectMultiple = false;

    /// <summary>
    /// Number of copies made from the current selection. The C key copies only while it is 0, and
    /// Space resets it, so each selection can be copied once.
    /// </summary>
    private int CopiedObject = 0;

    /// <summary>
    /// Current selection, or null. It shares its name with the EditableObject component type;
    /// typeof and AddComponent below refer to the type.
    /// </summary>
    private GameObject EditableObject;

    /// <summary>
    /// Set in Update and read by OnGUI to change what the R, S and D keys do.
    /// </summary>
    private bool isLeftMouseClicked = false;
    private bool isRightMouseClicked = false;

    private int MultiSelectedObjects = 0;
    /// <summary>
    /// Cleared by every edit; set by a save or by answering No to the overwrite prompt. The Play
    /// button loads the next scene only while it is true.
    /// </summary>
    private bool isSaved = false;

    public GUISkin skn;
    public Rect windowRect = new Rect(200, 200, 300, 300);
    public Rect FileExitsErrorWindow = new Rect(200, 200, 300, 300);

    /// <summary>
    /// While true, OnGUI draws the save prompt window each pass.
    /// </summary>
    private bool doPopupForSave;
    /// <summary>
    /// Set when EditLevel finishes; Start and the Edit button both check it, so a level file is
    /// loaded into the scene at most once per instance.
    /// </summary>
    private bool isEdited = false;

    /// <summary>
    /// Static, so it survives scene reloads. It names both the file EditLevel reads and the file
    /// SaveFile writes; for example, "1" gives Level-1.xml.
    /// </summary>
    public static string EditLevel_ID = "1";
    private bool doShowFileExistsError;

    /// <summary>
    /// Consumed by Start: if it is true, the level named by EditLevel_ID is loaded and the flag is
    /// cleared so it acts only once.
    /// </summary>
    public static bool doEditLevel;
	
    IEnumerator Start()
    {
        // 1280x600 is also the reference size used by the GUI scaling matrix in OnGUI.
        Screen.SetResolution(1280, 600, false);

        Group = GameObject.Find("Group");

        Position_x = Position_y = Position_z = "0";
        Rotation_x = Rotation_y = Rotation_z = "0";
        Scale_x = Scale_y = Scale_z = "0";

        // Yields before the file reads below.
        yield return new WaitForSeconds(0.0f);
		
        string url = "D:/Unity Games Level/Zombie Ragdoll/Working/LevelData.xml";
        xml = new XmlDocument();
        // A null resolver stops external entities and DTDs from being fetched while the document
        // is parsed.
        xml.XmlResolver = null;
        // The template is read once here. If the file is missing or malformed, ReadAllText or
        // LoadXml throws and the coroutine stops before the edit-level check.
        xml.LoadXml(System.IO.File.ReadAllText(url));
		
        if(doEditLevel)
        {
            if (!isEdited)
            {
                StartCoroutine(EditLevel());
            }

            doEditLevel = false;
        }
    }

    void Update()
    {
        // GetMouseButtonDown and GetMouseButtonUp are each true for a single frame, so these flags
        // stay set for the whole time a button is held.
        if (Input.GetMouseButtonDown(0))
        {
            isLeftMouseClicked = true;
        }

        if (Input.GetMouseButtonUp(0))
        {
            isLeftMouseClicked = false;
        }

        if (Input.GetMouseButtonDown(1))
        {
            isRightMouseClicked = true;
        }

        if (Input.GetMouseButtonUp(1))
        {
            isRightMouseClicked = false;
        }
    }

    /// <summary>
    /// OnGUI runs several times per frame, once for layout, once for repaint and once for each
    /// input event. Key and mouse handling below therefore inspects Event.current to react to the
    /// event being processed.
    /// </summary>
    void OnGUI()
    {
        GUI.skin = skn;

        // Drawn before the matrix is set, so it shows the raw screen size unscaled.
        GUI.Label(new Rect(400, 0, 300, 300), " " + Screen.width + ", " + Screen.height);
        // Scales all later GUI drawing so coordinates written for 1280x600 stretch to the real
        // screen; at 1920x1080 the scale is (1.5, 1.8). The rotation of 0 degrees is an identity.
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(1, 1, 1)), new Vector3(Screen.width / 1280f, Screen.height / 600f, 1f));

        if (doPopupForSave)
        {
            // The rect is rebuilt from the screen size on every call, so the returned rect does
            // not move the window.
            windowRect = GUI.Window(10, new Rect(Screen.width / 2 - 150, Screen.height / 2 - 50, 300, 100), DoMyWindow, "Do you Want to Save The Changes you made?");
        }

        if (doShowFileExistsError)
        {
            FileExitsErrorWindow = GUI.Window(10, new Rect(Screen.width / 2 - 150, Screen.height / 2 - 50, 300, 100), ShowFileExitsWindow, "File Already exists. Do you want to Override?");
        }

        // Play loads scene index 1 only after a save; otherwise it raises the save prompt instead.
        if (GUI.Button(new Rect(10, 10, 160, 50), "Play"))
        {
            if (isSaved)
            {
                Application.LoadLevel(1);
            }
            else
            {
                doPopupForSave = true;
            }
        }

        if (GUI.Button(new Rect(10, 70, 160, 50), "Reset"))
        {
            // Reloading the current scene recreates its objects and this component, discarding
            // unsaved edits.
            Application.LoadLevel(Application.loadedLevel);
            isSaved = false;
        }

        if (GUI.Button(new Rect(10, 130, 160, 50), "Save"))
        {
            SaveFile();
        }
        
        // Pressing the button while move-group is on ends it and releases the grouped objects.
        if (GUI.Button(new Rect(10, 480, 160, 50), "Move Group : " + doMoveGroup))
        {
            if(doSelectMultiple)
            {
                doSelectMultiple = false;
            }
            
            if(!doMoveGroup)
            {
                doMoveGroup = true;
            }
            else
            {
                doMoveGroup = false;
                // DetachChildren unparents the grouped objects and keeps their world positions.
                // The group is then reset to the origin so the next grouping starts with no
                // offset.
                Group.transform.DetachChildren();
                Group.transform.position = new Vector3(0, 0, 0);
            }
        }

        if (GUI.Button(new Rect(10, 540, 160, 50), "Can Multi Select : " + doSelectMultiple))
        {
            if(doMoveGroup)
            {
                doMoveGroup = false;
                Group.transform.DetachChildren();
                Group.transform.position = new Vector3(0, 0, 0);
            }
            
            if(!doSelectMultiple)
            {
                doSelectMultiple = true;
            }
            else
            {
                doSelectMultiple = false;
            }
        }

        // Loads the level file named by the text field beside it, once per scene instance.
        if (GUI.Button(new Rect(10, 190, 80, 50), "Edit"))
        {
            if (!isEdited)
            {
                StartCoroutine(EditLevel());
            }
        }
        // The level ID is limited to 25 characters.
        EditLevel_ID = GUI.TextField(new Rect(100, 190, 70, 50), EditLevel_ID, 25);

        // The transform editor is drawn only while something is selected.
        if (EditableObject != null)
        {
            GUI.Label(new Rect(10, 250, 200, 20), "Position : " + EditableObject.transform.position);
            Position_x = GUI.TextField(new Rect(10, 280, 35, 35), Position_x, 25);
            Position_y = GUI.TextField(new Rect(50, 280, 35, 35), Position_y, 25);
            Position_z = GUI.TextField(new Rect(90, 280, 35, 35), Position_z, 25);

            if (GUI.Button(new Rect(130, 280, 50, 35), "Set"))
            {
                // Every field must hold text that float.Parse accepts, or the call throws.
                EditableObject.transform.position = new Vector3(float.Parse(Position_x), float.Parse(Position_y), float.Parse(Position_z));
                isSaved = false;
            }

            GUI.Label(new Rect(10, 320, 200, 20), "Rotation : " + EditableObject.transform.localEulerAngles);
            Rotation_x = GUI.TextField(new Rect(10, 350, 35, 35), Rotation_x, 25);
            Rotation_y = GUI.TextField(new Rect(50, 350, 35, 35), Rotation_y, 25);
            Rotation_z = GUI.TextField(new Rect(90, 350, 35, 35), Rotation_z, 25);

            if (GUI.Button(new Rect(130, 350, 50, 35), "Set"))
            {
                EditableObject.transform.localEulerAngles = new Vector3(float.Parse(Rotation_x), float.Parse(Rotation_y), float.Parse(Rotation_z));
                isSaved = false;
            }

            GUI.Label(new Rect(10, 400, 200, 20), "Scale : " + EditableObject.transform.localScale);
            Scale_x = GUI.TextField(new Rect(10, 430, 35, 35), Scale_x, 25);
            Scale_y = GUI.TextField(new Rect(50, 430, 35, 35), Scale_y, 25);
            Scale_z = GUI.TextField(new Rect(90, 430, 35, 35), Scale_z, 25);

            if (GUI.Button(new Rect(130, 430, 50, 35), "Set"))
            {
                EditableObject.transform.localScale = new Vector3(float.Parse(Scale_x), float.Parse(Scale_y), float.Parse(Scale_z));
                isSaved = false;
            }
        }
        
        Event e = Event.current;
        if (e.isKey)
        {
            // Each arrow-key event moves the selection 0.01 units along x or y and writes the new
            // position back into the text fields.
            if (e.keyCode.ToString() == "RightArrow")
            {
                if (EditableObject != null)
                {
                    EditableObject.transform.position += new Vector3(0.01f, 0, 0);
                    Position_x = EditableObject.transform.position.x.ToString();
                    Position_y = EditableObject.transform.position.y.ToString();
                    Position_z = EditableObject.transform.position.z.ToString();
                    isSaved = false;
                }                
            }

            if (e.keyCode.ToString() == "LeftArrow")
            {
                if (EditableObject != null)
                {
                    EditableObject.transform.position += new Vector3(-0.01f, 0, 0);
                    Position_x = EditableObject.transform.position.x.ToString();
                    Position_y = EditableObject.transform.position.y.ToString();
                    Position_z = EditableObject.transform.position.z.ToString();
                    isSaved = false;
                }
            }

            if (e.keyCode.ToString() == "UpArrow")
            {
                if (EditableObject != null)
                {
                    EditableObject.transform.position += new Vector3(0, 0.01f, 0);
                    Position_x = EditableObject.transform.position.x.ToString();
                    Position_y = EditableObject.transform.position.y.ToString();
                    Position_z = EditableObject.transform.position.z.ToString();
                    isSaved = false;
                }
            }

            if (e.keyCode.ToString() == "DownArrow")
            {
                if (EditableObject != null)
                {
                    EditableObject.transform.position += new Vector3(0, -0.01f, 0);
                    Position_x = EditableObject.transform.position.x.ToString();
                    Position_y = EditableObject.transform.position.y.ToString();
                    Position_z = EditableObject.transform.position.z.ToString();
                    isSaved = false;
                }
            }

            // R turns the selection by 0.5 degrees about z; holding the left mouse button reverses
            // the direction.
            if (e.keyCode.ToString() == "R")
            {
                if (EditableObject != null)
                {
                    if (!isLeftMouseClicked)
                    {
                        EditableObject.transform.localEulerAngles += new Vector3(0, 0, 0.5f);
                        Rotation_x = EditableObject.transform.localEulerAngles.x.ToString();
                        Rotation_y = EditableObject.transform.localEulerAngles.y.ToString();
                        Rotation_z = EditableObject.transform.localEulerAngles.z.ToString();
                        isSaved = false;
                    }
                    else
                    {
                        EditableObject.transform.localEulerAngles += new Vector3(0, 0, -0.5f);
                        Rotation_x = EditableObject.transform.localEulerAngles.x.ToString();
                        Rotation_y = EditableObject.transform.localEulerAngles.y.ToString();
                        Rotation_z = EditableObject.transform.localEulerAngles.z.ToString();
                        isSaved = false;
                    }
                }
            }

            // S grows the scale by 0.05 on x only while the left button is held, on y only while
            // the right button is held, and on both otherwise. Z never changes.
            if (e.keyCode.ToString() == "S")
            {
                if (EditableObject != null)
                {
                    if (isLeftMouseClicked)
                    {
                        EditableObject.transform.localScale += new Vector3(0.05f, 0, 0);
                        Scale_x = EditableObject.transform.localScale.x.ToString();
                        Scale_y = EditableObject.transform.localScale.y.ToString();
                        Scale_z = EditableObject.transform.localScale.z.ToString();
                        isSaved = false;
                    }
                    else
                    {
                        if (isRightMouseClicked)
                        {
                            EditableObject.transform.localScale += new Vector3(0, 0.05f, 0);
                            Scale_x = EditableObject.transform.localScale.x.ToString();
                            Scale_y = EditableObject.transform.localScale.y.ToString();
                            Scale_z = EditableObject.transform.localScale.z.ToString();
                            isSaved = false;
                        }
                        else
                        {
                            EditableObject.transform.localScale += new Vector3(0.05f, 0.05f, 0);
                            Scale_x = EditableObject.transform.localScale.x.ToString();
                            Scale_y = EditableObject.transform.localScale.y.ToString();
                            Scale_z = EditableObject.transform.localScale.z.ToString();
                            isSaved = false;
                        }
                    }
                }
            }

            // D shrinks the same axes by 0.05, but only while each affected axis is above 0. For
            // example, x = 0.03 passes the check and becomes -0.02, after which further presses do
            // nothing.
            if (e.keyCode.ToString() == "D")
            {
                if (EditableObject != null)
                {
                    if (isLeftMouseClicked)
                    {
                        if (EditableObject.transform.localScale.x > 0)
                        {
                            EditableObject.transform.localScale -= new Vector3(0.05f, 0, 0);
                            Scale_x = EditableObject.transform.localScale.x.ToString();
                            Scale_y = EditableObject.transform.localScale.y.ToString();
                            Scale_z = EditableObject.transform.localScale.z.ToString();
                            isSaved = false;
                        }
                    }
                    else
                    {
                        if (isRightMouseClicked)
                        {
                            if (EditableObject.transform.localScale.y > 0)
                            {
                                EditableObject.transform.localScale -= new Vector3(0, 0.05f, 0);
                                Scale_x = EditableObject.transform.localScale.x.ToString();
                                Scale_y = EditableObject.transform.localScale.y.ToString();
                                Scale_z = EditableObject.transform.localScale.z.ToString();
                                isSaved = false;
                            }
                        }
                        else
                        {
                            if (EditableObject.transform.localScale.x > 0)
                            {
                                if (EditableObject.transform.localScale.y > 0)
                                {
                                    EditableObject.transform.localScale -= new Vector3(0.05f, 0.05f, 0);
                                    Scale_x = EditableObject.transform.localScale.x.ToString();
                                    Scale_y = EditableObject.transform.localScale.y.ToString();
                                    Scale_z = EditableObject.transform.localScale.z.ToString();
                                    isSaved = false;
                                }
                            }
                        }
                    }
                }
            }

            // Delete destroys the selected object and resets all nine buffers to "0".
            if (e.keyCode.ToString() == "Delete")
            {
                if (EditableObject != null)
                {
                    Destroy(EditableObject);
                    EditableObject = null;

                    Position_x =  Position_y = Position_z =  "0";
                    Rotation_x =  Rotation_y = Rotation_z =  "0";
                    Scale_x =  Scale_y = Scale_z =  "0";
                    isSaved = false;
                }
            }

        }
        
        // On a mouse press, a ray is cast from the main camera through the cursor, up to 10 units.
        if(Event.current.type == EventType.MouseDown)
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, 10f))
            {
                if(!doSelectMultiple)
                {
                   
                    // Clicking an "Editable" object while nothing is selected clones it rather
                    // than moving it. The clone is tagged "Movable", so later clicks on it select
                    // it instead of cloning again.
                    if (hit.transform.tag == "Editable")
                    {
                        if (EditableObject == null)
                        {
                            isSaved = false;
                            EditableObject = Instantiate(hit.transform.gameObject) as GameObject;
                            EditableObject.tag = "Movable";
                            EditableObject.name = hit.transform.name;
                            // The clone is placed below its source by the source's y scale plus
                            // 0.1; a source at y = 2 with y scale 1 gives a clone at y = 0.9. Its
                            // z comes from the clone, which Instantiate has already placed at the
                            // source's position.
                            EditableObject.transform.position = new Vector3(hit.transform.position.x, hit.transform.position.y - (hit.transform.localScale.y + 0.1f), EditableObject.transform.position.z);
                            // This component is what FindObjectsInGame searches for, so only
                            // objects carrying it are saved.
                            edt = EditableObject.AddComponent<EditableObject>();
                            Position_x = EditableObject.transform.position.x.ToString();
                            Position_y = EditableObject.transform.position.y.ToString();
                            Position_z = EditableObject.transform.position.z.ToString();
                            Rotation_x = EditableObject.transform.localEulerAngles.x.ToString();
                            Rotation_y = EditableObject.transform.localEulerAngles.y.ToString();
                            Rotation_z = EditableObject.transform.localEulerAngles.z.ToString();
                            Scale_x = EditableObject.transform.localScale.x.ToString();
                            Scale_y = EditableObject.transform.localScale.y.ToString();
                            Scale_z = EditableObject.transform.localScale.z.ToString();
                        }
                    }
                    else
                    {
                        // An existing "Movable" object is selected only when nothing is selected,
                        // so Space must clear the current selection before another object can be
                        // picked.
                        if (EditableObject == null)
                        {
                            if (hit.transform.tag == "Movable")
                            {
                                EditableObject = hit.transform.gameObject;
                                Position_x = EditableObject.transform.position.x.ToString();
                                Position_y = EditableObject.transform.position.y.ToString();
                                Position_z = EditableObject.transform.position.z.ToString();
                                Rotation_x = EditableObject.transform.localEulerAngles.x.ToString();
                                Rotation_y = EditableObject.transform.localEulerAngles.y.ToString();
                                Rotation_z = EditableObject.transform.localEulerAngles.z.ToString();
                                Scale_x = EditableObject.transform.localScale.x.ToString();
                                Scale_y = EditableObject.transform.localScale.y.ToString();
                                Scale_z = EditableObject.transform.localScale.z.ToString();
                            }                            
                        }
                    }
                }
                else
                {
                    // In multi-select mode each clicked Movable object becomes the selection,
                    // blinks, and is added to Group.
                    if (hit.transform.tag == "Movable")
                    {
                        EditableObject = hit.transform.gameObject;
                        StartCoroutine(BlinkObject(EditableObject));
                        EditableObject.transform.parent = Group.transform;
                    }
                }
            }
        }

        // A drag moves the single selection, or the group in move-group mode. Multi-select mode
        // alone moves nothing.
        if (Event.current.type == EventType.MouseDrag)
        {
            if (!doMoveGroup && !doSelectMultiple)
            {
                if (EditableObject != null)
                {
                    try
                    {
                         // The x and y of the converted mouse point are applied and z is kept. Any
                         // exception is swallowed, leaving the object where it was.
                         Vector3 fuckyou = PixelManager.ScreenToWorldPoint(Input.mousePosition);
                        EditableObject.transform.position = new Vector3(fuckyou.x, fuckyou.y, EditableObject.transform.position.z);

                        Position_x = EditableObject.transform.position.x.ToString();
                        Position_y = EditableObject.transform.position.y.ToString();
                        Position_z = EditableObject.transform.position.z.ToString();
                        isSaved = false;
                    }
                    catch { }
                }
            }
            else
            {
                if (doMoveGroup)
                {
                    try
                    {
                         Vector3 fuckyou = PixelManager.ScreenToWorldPoint(Input.mousePosition);
                        // Moving the group carries its children, the multi-selected objects, with
                        // it.
                        Group.transform.position = new Vector3(fuckyou.x, fuckyou.y, Group.transform.position.z);
                        isSaved = false;
                    }
                    catch { }
                }
            }
        }


        // Space clears the selection and the copy count and zeroes the buffers. It also ends
        // move-group mode, releasing the grouped objects the same way the button does.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            EditableObject = null;
            CopiedObject = 0;
            Position_x = "0";
            Rotation_x = "0";
            Scale_x = "0";
            Position_y = "0";
            Rotation_y = "0";
            Scale_y = "0";
            Position_z = "0";
            Rotation_z = "0";
            Scale_z = "0";
            isSaved = false;

            if(doMoveGroup)
            {
                doMoveGroup = false;
                Group.transform.DetachChildren();
                Group.transform.position = new Vector3(0 ,0, 0);
            }            
        }
        
        // C clones the selection once and places the copy to its right by the selection's x scale
        // plus 0.1. At x = 1 with x scale 2, the copy sits at x = 3.1. The copy becomes the
        // selection and carries the same components, EditableObject included.
        if (Input.GetKeyDown(KeyCode.C))
        {
            if (EditableObject != null && CopiedObject == 0)
            {
                GameObject temp = Instantiate(EditableObject) as GameObject;
                temp.name = EditableObject.name;
                temp.transform.position = new Vector3(EditableObject.transform.position.x + (EditableObject.transform.localScale.x + 0.1f), EditableObject.transform.position.y, EditableObject.transform.position.z);
                EditableObject = temp;
                temp = null;
                CopiedObject++;
                isSaved = false;
            }
        }
    }

    /// <summary>
    /// Rebuilds the template's Level node from the scene and writes it to FilePath. Each Object
    /// element holds Position, Rotation and Scale children in that order, and EditLevel reads them
    /// back by index.
    /// </summary>
    void FindObjectsInGame()
    {
        XmlNode node1;
        XmlNode node2;

        // RemoveAll drops the node's earlier children and attributes, so each save replaces the
        // object list instead of adding to it.
        XmlNode myNode = xml.SelectSingleNode("Resources/Level");
        myNode.RemoveAll();

        EditableObject[] ThisObject = FindObjectsOfType(typeof(EditableObject)) as EditableObject[];

        string data;
        foreach (EditableObject _Object in ThisObject)
        {
            node1 = xml.CreateNode(XmlNodeType.Element, "Object", null);
            // The new element is added as the last child, so objects appear in the order
            // FindObjectsOfType returns them.
            myNode.InsertAfter(node1, myNode.LastChild);

            attrib = xml.CreateAttribute("name");
            attrib.Value = _Object.name;
            
            //Vector3 pos
            
            node1.Attributes.Append(attrib);
            // The same Position node is inserted again after each attribute. Re-inserting a node
            // that already sits last leaves it in place, so it appears only once.
            node2 = xml.CreateNode(XmlNodeType.Element, "Position", null);
            
            attrib = xml.CreateAttribute("x");
            data   = _Object.transform.position.x.ToString();
            // A value whose string form uses exponent notation is written as "0"; for example, y =
            // 1.5E-07 is saved as 0. This applies to every position, rotation and scale component
            // below.
            if(data.Contains("E") || data.Contains("e"))
            {
                data = "0";    
            }
            attrib.Value = data;
            node2.Attributes.Append(attrib);
            node1.InsertAfter(node2, node1.LastChild);
            
            attrib = xml.CreateAttribute("y");
            data   = _Object.transform.position.y.ToString();
            if(data.Contains("E") || data.Contains("e"))
            {
                data = "0";    
            }
            attrib.Value = data;
            node2.Attributes.Append(attrib);
            node1.InsertAfter(node2, node1.LastChild);
            
            attrib = xml.CreateAttribute("z");
            data   = _Object.transform.position.z.ToString();
            if(data.Contains("E") || data.Contains("e"))
            {
                data = "0";    
            }
            attrib.Value = data;
            node2.Attributes.Append(attrib);
            node1.InsertAfter(node2, node1.LastChild);

            //Vector3 rot
            node2 = xml.CreateNode(XmlNodeType.Element, "Rotation", null);
            
            // Rotation is saved as local Euler angles in degrees, the same form EditLevel applies
            // back.
            attrib = xml.CreateAttribute("x");
            data   = _Object.transform.localEulerAngles.x.ToString();
            if(data.Contains("E") || data.Contains("e"))
            {
                data = "0";    
            }
            attrib.Value = data;
            node2.Attributes.Append(attrib);
            node1.InsertAfter(node2, node1.LastChild);
            
            attrib = xml.CreateAttribute("y");
            data   = _Object.transform.localEulerAngles.y.ToString();
            if(data.Contains("E") || data.Contains("e"))
            {
                data = "0";    
            }
            attrib.Value = data;            
            node2.Attributes.Append(attrib);
            node1.InsertAfter(node2, node1.LastChild);
            
            attrib = xml.CreateAttribute("z");
            data   = _Object.transform.localEulerAngles.z.ToString();
            if(data.Contains("E") || data.Contains("e"))
            {
                data = "0";    
            }
            attrib.Value = data;            
            node2.Attributes.Append(attrib);
            node1.InsertAfter(node2, node1.LastChild);

            //Vector3 scale
            node2 = xml.CreateNode(XmlNodeType.Element, "Scale", null);
            
            // Scale is saved as localScale, so it is relative to any parent the object has at save
            // time.
            attrib = xml.CreateAttribute("x");
            data   = _Object.transform.localScale.x.ToString();
            if(data.Contains("E") || data.Contains("e"))
            {
                data = "0";    
            }
            attrib.Value = data;            
            node2.Attributes.Append(attrib);
            node1.InsertAfter(node2, node1.LastChild);
            
            attrib = xml.CreateAttribute("y");
            data   = _Object.transform.localScale.y.ToString();
            if(data.Contains("E") || data.Contains("e"))
            {
                data = "0";    
            }
            attrib.Value = data;            
            node2.Attributes.Append(attrib);
            node1.InsertAfter(node2, node1.LastChild);
            
            attrib = xml.CreateAttribute("z");
            data   = _Object.transform.localScale.z.ToString();
            if(data.Contains("E") || data.Contains("e"))
            {
                data = "0";    
            }
            attrib.Value = data;            
            node2.Attributes.Append(attrib);
            node1.InsertAfter(node2, node1.LastChild);
            
        }

        // The whole template document is written, replacing any file already at FilePath. Memory
        // is then collected and unused assets are unloaded.
        xml.Save(FilePath);
        System.GC.Collect();
        Caching.CleanCache();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Reads Level-&lt;ID&gt;.xml and, for each Object element, clones the scene object with that
    /// name and applies the saved transform. The clone is tagged Movable and given an
    /// EditableObject component, so it can be selected and saved again.
    /// </summary>
    IEnumerator EditLevel()
    {
        string urlEdit = "D:/Unity Games Level/Zombie Ragdoll/Working/Level-" + EditLevel_ID + ".xml";
        XmlDocument xmlEdit = new XmlDocument();
        xmlEdit.XmlResolver = null;
        xmlEdit.LoadXml(System.IO.File.ReadAllText(urlEdit));
        
        XmlNodeList xnListEdit = xmlEdit.SelectNodes("Resources/Level/Object");
        foreach (XmlNode xn in xnListEdit)
        {
            XmlElement Element = (XmlElement)xn;
            
            // GameObject.Find returns only an active object with exactly this name, so the source
            // object for each saved name must be present in the scene.
            GameObject TempObject = GameObject.Find(Element.Attributes.GetNamedItem("name").InnerText);
            GameObject PooledObject = Instantiate(GameObject.Find(Element.Attributes.GetNamedItem("name").InnerText)) as GameObject;
            PooledObject.tag   = "Movable";
            PooledObject.name  = TempObject.name;
            // Children are read by index 0, 1 and 2, so the file must list Position, Rotation and
            // Scale in that order, as FindObjectsInGame writes them.
            PooledObject.transform.position  = new Vector3(float.Parse(Element.ChildNodes.Item(0).Attributes.GetNamedItem("x").InnerText), float.Parse(Element.ChildNodes.Item(0).Attributes.GetNamedItem("y").InnerText), float.Parse(Element.ChildNodes.Item(0).Attributes.GetNamedItem("z").InnerText));
            PooledObject.transform.localEulerAngles = new Vector3(float.Parse(Element.ChildNodes.Item(1).Attributes.GetNamedItem("x").InnerText), float.Parse(Element.ChildNodes.Item(1).Attributes.GetNamedItem("y").InnerText), float.Parse(Element.ChildNodes.Item(1).Attributes.GetNamedItem("z").InnerText));
            PooledObject.transform.localScale = new Vector3(float.Parse(Element.ChildNodes.Item(2).Attributes.GetNamedItem("x").InnerText), float.Parse(Element.ChildNodes.Item(2).Attributes.GetNamedItem("y").InnerText), float.Parse(Element.ChildNodes.Item(2).Attributes.GetNamedItem("z").InnerText));
            edt = PooledObject.AddComponent<EditableObject>();
            TempObject = null;
        }

        xnListEdit = null;
        xmlEdit    = null;
        isEdited   = true;

        // All the loading happens before this yield, in the coroutine's first step.
        yield return new WaitForSeconds(0);
    }

    /// <summary>
    /// Save prompt raised by Play. Save runs the same path as the Save button. Discard only closes
    /// the prompt, leaving isSaved false, so Play will prompt again.
    /// </summary>
    void DoMyWindow(int windowID)
    {
        if (GUI.Button(new Rect(20, 25, 120, 50), "Save"))
        {
            doPopupForSave = false;
            SaveFile();
        }

        if (GUI.Button(new Rect(160, 25, 120, 50), "Discard"))
        {
            doPopupForSave = false;
        }
    }

    /// <summary>
    /// Overwrite prompt raised by checkFile. Yes rewrites the file. Both answers mark the level as
    /// saved, so after No, Play proceeds even though nothing was written.
    /// </summary>
    void ShowFileExitsWindow(int windowID)
    {
        if (GUI.Button(new Rect(20, 25, 120, 50), "Yes"))
        {
            isSaved = true;
            FindObjectsInGame();
            doShowFileExistsError = false;
        }

        if (GUI.Button(new Rect(160, 25, 120, 50), "No"))
        {
            isSaved = true;
            doShowFileExistsError = false;
        }
    }

    /// <summary>
    /// Returns true when the file already exists, leaving the write to the overwrite prompt.
    /// Otherwise it writes at once and returns false.
    /// </summary>
    public bool checkFile()
    {
        if (System.IO.File.Exists(FilePath))
        {
            doShowFileExistsError = true;
            return true;
        }
        else
        {            
            FindObjectsInGame();
            isSaved = true;
            return false;
        }
    }

    void SaveFile()
    {
        // Only the ID is trimmed in a way that matters; an ID of " 3 " gives Level-3.xml.
        FilePath = "D:/Unity Games Level/Zombie Ragdoll/Working/Level-" + EditLevel_ID.Trim() + ".xml".Trim();
        checkFile();
    }

    /// <summary>
    /// Hides the object and its children for 0.1 seconds to show it was added to the group.
    /// </summary>
    IEnumerator BlinkObject(GameObject Obj)
    {
        Obj.SetActiveRecursively(false);
        yield return new WaitForSeconds(0.1f);
        Obj.SetActiveRecursively(true);
    }
}
