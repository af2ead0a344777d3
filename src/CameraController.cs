/*
 * Drives an RTS-style camera rig every frame. Keyboard input, screen-edge scrolling and
 * middle-button drags pan this transform, scaled by its height, and the scroll wheel changes that
 * height. The child camera's pitch is then derived from the height. After clamping the rig to the
 * height and level limits, it notifies GUIController of movement. Left-button presses become click
 * or box selection of TEAM1 ships, and right clicks become move or attack orders. Every key press
 * also feeds a typed-phrase buffer that unlocks two cheats.
 */
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;
public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Child camera found in Awake. Its local x rotation holds the pitch, while this object's
    /// transform holds position and yaw.
    /// </summary>
    Camera cam;

    public GameObject CheatCruiser;

    /// <summary>
    /// Half-extent of the square play area. The rig's x and z are clamped to plus or minus this
    /// value every frame.
    /// </summary>
    public int LevelAreaSize = 1000;
    /// <summary>
    /// Width in pixels of the screen-edge band that pans the camera when ScrollOnScrenBorder is on.
    /// </summary>
    public int ScrollAreaSize = 25;
    public float ScrollAreaSpeedMultiplier = 25.0f;
    public float ScrollSpeedMultiplier = 25.0f;
    public bool ScrollOnScrenBorder = false;

    public float DragSpeedMultiplier = 1000.0f;

    public int ZoomSpeed = 500;
    public int ZoomMin = 80;
    public int ZoomMax = 1000;

    /// <summary>
    /// Height below which the camera tilt is blended between minPanning and maxPanning.
    /// </summary>
    public int StartPanning = 250;
    public int minPanning = 50;
    public int maxPanning = 80;

    public float shiftMultiplier = 1.5f;

    /// <summary>
    /// Screen position where the left button went down. The drag box spans from here to the current
    /// cursor.
    /// </summary>
    Vector3 mouse_init_pos = Vector3.zero;
    /// <summary>
    /// Set once a left-button hold turns into a box drag, so that release selects by box instead of
    /// by click.
    /// </summary>
    bool wasDragging = false;

    /// <summary>
    /// Keys typed so far toward a cheat phrase. It is kept only while it is still a prefix of one
    /// of the phrases.
    /// </summary>
    string cheat_str = string.Empty;


    void Awake(){
      cam = GetComponentInChildren<Camera>();
    }


    void Update(){
      Vector3 position = Vector3.zero;
      // Pitch comes from the child camera and yaw from the rig. Comparing against this copy later
      // shows whether input turned the view this frame.
      Vector3 org_cam_angle = new Vector3(cam.transform.eulerAngles.x,transform.eulerAngles.y,0);
      Vector3 cam_angle = org_cam_angle;
      // Movement is multiplied by the height at the start of the frame, so panning is faster when
      // zoomed out.
      float start_height = transform.position.y;

   

      float mouseSscrollAxis = Input.GetAxis("Mouse ScrollWheel");
      // Zoom is ignored while the cursor is over UI, so scrolling a panel does not move the
      // camera.
      if(mouseSscrollAxis != 0 && !EventSystem.current.IsPointerOverGameObject()){
        position -= Vector3.up * ZoomSpeed * mouseSscrollAxis;
      }

      position += new Vector3(Input.GetAxis("Horizontal")* ScrollSpeedMultiplier,0,Input.GetAxis("Vertical")* ScrollSpeedMultiplier);

      cam_angle += new Vector3(0,Input.GetAxis("Rotation"),0);

      // Holding the middle button drags the map opposite to the mouse, and screen-edge scrolling
      // is skipped while it is held.
      if(Input.GetMouseButton(2)){
          position -= new Vector3(Input.GetAxis("Mouse X")* DragSpeedMultiplier,0,Input.GetAxis("Mouse Y")* DragSpeedMultiplier);
      } else if(ScrollOnScrenBorder){
        //Mouse Camera Movement
        if( Input.mousePosition.x < ScrollAreaSize)
        {
            position += Vector3.right * -ScrollSpeedMultiplier;
        }

         if (Input.mousePosition.x >= Screen.width - ScrollAreaSize)
        {
            position += Vector3.right * ScrollSpeedMultiplier;
        }

         if (Input.mousePosition.y < ScrollAreaSize)
        {
            position += Vector3.forward * -ScrollSpeedMultiplier;
        }

         if (Input.mousePosition.y > Screen.height - ScrollAreaSize)
        {
            position += Vector3.forward * ScrollSpeedMultiplier;
        }  
      }

       // Translate works in local space, and the rig only ever has yaw, so x and z follow the view
       // direction while y stays vertical. Example: Horizontal 1, ScrollSpeedMultiplier 25, height
       // 200 and deltaTime 0.02 move 25 * 200 * 0.02 = 100 units, or 150 with left Shift held. A
       // wheel step of 0.1 lowers y by 500 * 0.1 * 200 * 0.02 = 200 before clamping.
       transform.Translate( position * (start_height) * (Input.GetKey(KeyCode.LeftShift)? shiftMultiplier : 1.0f)  * Time.deltaTime);
       
       // Clamping happens after the move, so input can push past a limit and be pulled back within
       // the same frame.
       Vector3 vecPos= transform.position;
       //Zoom In/Out constrains
       if(vecPos.y < ZoomMin){
         vecPos.y = ZoomMin;
       } else if(vecPos.y > ZoomMax){
         vecPos.y = ZoomMax;
       }
      //Level Bounds Constrains
      if(vecPos.x > LevelAreaSize) {
        vecPos.x = LevelAreaSize;
      } else if(vecPos.x < -LevelAreaSize){
        vecPos.x = -LevelAreaSize;
      }

      if(vecPos.z > LevelAreaSize) {
        vecPos.z = LevelAreaSize;
      } else if(vecPos.z < -LevelAreaSize){
        vecPos.z = -LevelAreaSize;
      }

      transform.position = vecPos;

      // Pitch is only recalculated when input moved or turned the view, so an idle camera keeps
      // its current tilt.
      if(position != Vector3.zero || cam_angle != org_cam_angle ){
          // Below StartPanning the tilt blends linearly from minPanning at ZoomMin up to maxPanning
          // at StartPanning. With the defaults (250, 80, 50..80), height 165 gives 50% and a tilt
          // of 50 + 0.3 * 50 = 65.
          if( transform.position.y < StartPanning){
              float percentage = ((transform.position.y - ZoomMin) * 100.0f) / (StartPanning - ZoomMin);
              float span = (maxPanning - minPanning) / 100.0f * percentage;
              cam_angle.x = minPanning + span;
              

          } else {
            cam_angle.x = maxPanning;
          }
       }
       
       transform.localEulerAngles = new Vector3(0,cam_angle.y,0);
       cam.transform.localEulerAngles = new Vector3(cam_angle.x,0,0);

      // Listeners are told about movement whenever input requested it, even if clamping left the
      // position unchanged.
      if(position != Vector3.zero || cam_angle != org_cam_angle ){
          GUIController.current.MoveEvent();
        }

      //Handle mouse clicks
      if(Input.GetMouseButtonDown(0)){
         mouse_init_pos = Input.mousePosition;
         wasDragging = false;
      }

      if(Input.GetMouseButton(0)){
        // A drag starts only if the cursor has left the press point while not over UI. Once
        // started, it continues even over UI.
        if((Input.mousePosition != mouse_init_pos && !EventSystem.current.IsPointerOverGameObject() ) ||wasDragging){
          wasDragging = true;
          float width = Mathf.Abs(mouse_init_pos.x - Input.mousePosition.x);
          float height = Mathf.Abs(mouse_init_pos.y - Input.mousePosition.y);

          // The box is passed as centre and size. A press at (100,300) with the cursor at (40,200)
          // gives centre (70,250), width 60 and height 100.
          GUIController.current.setDragBox(Mathf.Min(mouse_init_pos.x,Input.mousePosition.x) + width/2.0f ,Mathf.Min(mouse_init_pos.y,Input.mousePosition.y) + height/2.0f,width,height);
        }
      }

      if(Input.GetMouseButtonUp(0)){
        if(wasDragging){
          Vector3 rect_pa = Camera.main.ScreenToViewportPoint(mouse_init_pos);
          Vector3 rect_pb =  Camera.main.ScreenToViewportPoint(Input.mousePosition);
          
          Vector3 final_min = Vector3.Min(rect_pa,rect_pb);
          Vector3 final_max = Vector3.Max(rect_pa,rect_pb);
          // WorldToViewportPoint returns the distance from the camera in z, so spanning the clip
          // planes excludes ships behind the camera or beyond the far plane.
          final_min.z = cam.nearClipPlane;
          final_max.z = cam.farClipPlane;

          Bounds selectionBox = new Bounds();
          selectionBox.SetMinMax(final_min,final_max);

          // Iterating a copy lets removeShipFromSelection change the selection while this loop
          // runs.
          ShipController[] list = new ShipController[GUIController.current.selected_ships.Count];
          GUIController.current.selected_ships.CopyTo(list);
          foreach(ShipController sc in list){
            // A box select keeps only the player's TEAM1 ships inside the box and drops everything else.
            if( !selectionBox.Contains(cam.WorldToViewportPoint(sc.transform.position)) || sc.team_membership != ShipController.TEAM.TEAM1){
              GUIController.current.removeShipFromSelection(sc);
            }
          }

          // The isSelected check keeps ships that survived the pruning above from being added a
          // second time.
          foreach(ShipController sc in FindObjectsOfType<ShipController>()){
            if( selectionBox.Contains(cam.WorldToViewportPoint(sc.transform.position)) && sc.team_membership == ShipController.TEAM.TEAM1 && !sc.isSelected){
              GUIController.current.addShipToSelection(sc);
            }
          }

          GUIController.current.setDragBox(-1,-1,-1,-1);

        } else {
          // A plain click selects only the ship on the hit transform. It clears the selection when
          // the ray hits nothing, or hits something without a ShipController.
          if(!EventSystem.current.IsPointerOverGameObject()){
            RaycastHit hit;
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            if(Physics.Raycast(ray, out hit, 2000.0f))
            {
              Transform objectHit = hit.transform;
              ShipController s = objectHit.GetComponent<ShipController>();
              if(s != null){
                GUIController.current.setShipAsSelection(s);
              }else{
                GUIController.current.removeShipsFromSelection();
              }
            } else {
              GUIController.current.removeShipsFromSelection();
            }
          }
        }
        // Reset here as well as on press, so the next press starts out as a click.
        wasDragging = false;
      }
      
      //RMB MOVE
      if(Input.GetMouseButtonUp(1)){
         Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
          RaycastHit hit;
          if (Physics.Raycast(ray, out hit, float.MaxValue))
          {
              //check if we hit terrain
              if(hit.transform.gameObject.layer==8)
              {
                  Vector3 point = hit.point;
                  // The target is flattened to y = 0 before the move order is issued.
                  point.y = 0.0f;
                  GUIController.current.moveShipsTowards(point);
              }else
              {
                  //could be an enemy?
                  ShipController other = hit.transform.GetComponent<ShipController>();
                  // Only ships not on the player's TEAM1 can be attack targets.
                  if (other != null && other.team_membership != ShipController.TEAM.TEAM1)
                  {
                       GUIController.current.AttackWithSelection(other);
                  }
              }
            }
      }  


      //Handling cheats
      foreach (KeyCode vKey in Enum.GetValues(typeof(KeyCode))){
        if(Input.GetKeyDown(vKey)){
          if(vKey == KeyCode.Space){
                cheat_str += " ";
                // Space also recenters the camera, so typing a phrase recenters it at each space.
                recenterCameraOnMainShip();
          } else {
            cheat_str += vKey.ToString();
          }
        }
     }


      //Function cheats
      if("GOTTA GO FAST".StartsWith(cheat_str)){
        if(cheat_str.Length == "GOTTA GO FAST".Length){
          foreach(ShipController sc in GUIController.current.selected_ships){
            sc.max_speed = 200 ;
            sc.max_accleration = 50;
            // The _temp fields are overwritten too, so they hold the boosted values as well.
            sc.max_accleration_temp = sc.max_accleration;
            sc.max_speed_temp = sc.max_speed;
            sc.rotation_speed =2.0f;
          }
          cheat_str = string.Empty;
        }

      } else if("I HAVE THE POWER".StartsWith(cheat_str)){
        if(cheat_str.Length == "I HAVE THE POWER".Length){
          // The cruiser is parented under the object named Ships, placed at the world origin and
          // put on TEAM1.
          GameObject go = GameObject.Instantiate(CheatCruiser,GameObject.Find("Ships").transform);
          go.transform.position = Vector3.zero;
          go.GetComponent<ShipController>().team_membership = ShipController.TEAM.TEAM1;
          cheat_str = string.Empty;
        }
      } else {
        cheat_str = string.Empty;
      }
    }


  /// <summary>
  /// Moves the rig over ChunkManager's orientingObject on x and z, keeps the current height, and
  /// raises MoveEvent just as input movement does.
  /// </summary>
  public void recenterCameraOnMainShip(){
    transform.position = new Vector3(ChunkManager.current.orientingObject.transform.position.x,transform.position.y,ChunkManager.current.orientingObject.transform.position.z);
    GUIController.current.MoveEvent();
  }

}
