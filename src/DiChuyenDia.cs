/*
 * Drives a two-phase plate animation through UIAnchor relative offsets, one FixedUpdate step at a
 * time. Updia drops the sprite in from a far offset back to its saved start. When both axes
 * arrive, the parent's child anchors are switched off and the parent is shaken through four
 * waypoints. After that the anchors are switched back on and the Daxong event is raised. Modia
 * slides the sprite off to the left and hides it. Start must run before either call, because it
 * caches both anchors and the original offset.
 */
using UnityEngine;

public class DiChuyenDia : MonoBehaviour {
	public delegate void XocXong (object o);
	/// <summary>
	/// Offset captured in Start; the drop-in and the slide-out both end by snapping back to it.
	/// </summary>
	private Vector2 oriAnchor;
	private bool modia=false;
	private bool updia=false;
	private UIAnchor anchor;
	/// <summary>
	/// Shared by the drop-in and the slide-out, and each resets it to 0 when it finishes, so step
	/// size grows with the time since that motion began.
	/// </summary>
	private float elapsed=0;
	/// <summary>
	/// vel/2 is each shake leg's move per step, and vel is also the y step of the drop-in; vel1
	/// sets the x step of the drop-in and the slide-out.
	/// </summary>
	private float vel=0.02f;
	private float vel1=0.1f;
	private bool xocdia=false;
	public event XocXong Daxong;
	private Vector2 oriParentAnchor;
	/// <summary>
	/// Shake waypoints; pos4 is oriParentAnchor, the same offset the parent is reset to before and
	/// after the shake.
	/// </summary>
	private Vector2 pos1,pos2,pos3,pos4;
	private UIAnchor parentAnchor;
	/// <summary>
	/// stepN marks the active shake leg, and XOK/YOK mark which axis has reached that leg's
	/// waypoint; a leg ends only when both are set.
	/// </summary>
	private bool step1=false,step1XOK=false,step1YOK=false;
	private bool step2=false,step2XOK=false,step2YOK=false;
	private bool step3=false,step3XOK=false,step3YOK=false;
	private bool step4=false,step4XOK=false,step4YOK=false;
	private bool moXOK=false,moYOK=false;//di chuyen cua vo hop xong
	void Start () {
		anchor =this.GetComponent<UIAnchor> ();
		oriAnchor = anchor.relativeOffset;//luu lai vi tri ban dau cua vo dia;
		this.gameObject.GetComponent<UI2DSprite> ().enabled = false;
		parentAnchor =this.transform.parent.GetComponent<UIAnchor> ();
		pos1 = new Vector2 (0.01f, 0.024f);
		pos2 = new Vector2 (-0.01f, 0.022f);
		pos3 = new Vector2 (-0.015f, 0.024f);
		pos4 = new Vector2 (oriParentAnchor.x, oriParentAnchor.y);
	}
	void FixedUpdate () {
		if(updia){
			elapsed+=Time.deltaTime;
			// Step is vel1*elapsed, so the motion accelerates: with a 0.02 s fixed step, moves are
			// 0.002, then 0.004, then 0.006. An axis keeps moving only while it is more than one
			// step short, otherwise it is snapped exactly onto the target.
			if(anchor.relativeOffset.x<oriAnchor.x-vel1*elapsed){
				anchor.relativeOffset=new Vector2(anchor.relativeOffset.x+vel1*elapsed,anchor.relativeOffset.y);
			}
			else
			{
				anchor.relativeOffset=new Vector2(oriAnchor.x,anchor.relativeOffset.y);
				moXOK=true;
			}
			if(anchor.relativeOffset.y<oriAnchor.y-vel1*elapsed){
				anchor.relativeOffset=new Vector2(anchor.relativeOffset.x,anchor.relativeOffset.y+vel*elapsed);
			}
			else
			{
				anchor.relativeOffset=new Vector2(anchor.relativeOffset.x,oriAnchor.y);
				moYOK=true;
			}
			if(moXOK&&moYOK){
				moXOK=false;
				moYOK=false;
				anchor.relativeOffset=new Vector2(oriAnchor.x,oriAnchor.y);
				updia=false;
				elapsed=0;
				// Child anchors stay switched off for the whole shake and are switched on again
				// only when leg four completes.
				for (int i = 0; i < parentAnchor.transform.childCount; i++) {
					parentAnchor.transform.GetChild(i).GetComponent<UIAnchor>().enabled=false;
				}
				parentAnchor.relativeOffset=new Vector2(oriParentAnchor.x, oriParentAnchor.y);
				xocdia=true;
			}
		}
		//animation xoc dia
		if(xocdia)
		{
			// step1 stays true after leg one completes until leg four clears it, so leg one runs
			// once per shake; a finished leg sets the next flag, and that leg starts in the same
			// FixedUpdate.
			if(!step1)
			{
				if(parentAnchor.relativeOffset.x<pos1.x){
					parentAnchor.relativeOffset=new Vector2(parentAnchor.relativeOffset.x+vel/2,parentAnchor.relativeOffset.y);
				}
				else
				{
					parentAnchor.relativeOffset=new Vector2(pos1.x,parentAnchor.relativeOffset.y);
					step1XOK=true;
				}
				if(parentAnchor.relativeOffset.y<pos1.y){
					parentAnchor.relativeOffset=new Vector2(parentAnchor.relativeOffset.x,parentAnchor.relativeOffset.y+vel/2);
				}
				else
				{
					parentAnchor.relativeOffset=
						new Vector2(parentAnchor.relativeOffset.x,pos1.y);
					step1YOK=true;
				}
				if(step1XOK&&step1YOK){
					step1=true;
					step2=true;
					step1XOK=false;
					step1YOK=false;
				}
			}
			if(step2)
			{
				// Leg two moves toward smaller x and y, so its comparisons are reversed; each
				// leg's direction depends on where the previous waypoint lies.
				if(parentAnchor.relativeOffset.x>pos2.x){
					parentAnchor.relativeOffset=new Vector2(parentAnchor.relativeOffset.x-vel/2,parentAnchor.relativeOffset.y);
				}
				else
				{
					parentAnchor.relativeOffset=new Vector2(pos2.x,parentAnchor.relativeOffset.y);
					step2XOK=true;
				}
				if(parentAnchor.relativeOffset.y>pos2.y){
					parentAnchor.relativeOffset=new Vector2(parentAnchor.relativeOffset.x,parentAnchor.relativeOffset.y-vel/2);
				}
				else
				{
					parentAnchor.relativeOffset=new Vector2(parentAnchor.relativeOffset.x,pos2.y);
					step2YOK=true;
				}
				if(step2XOK&&step2YOK){
					step2=false;
					step3=true;
					step2XOK=false;
					step2YOK=false;
				}
			}
			if(step3)
			{
				if(parentAnchor.relativeOffset.x>pos3.x){
					parentAnchor.relativeOffset=new Vector2(parentAnchor.relativeOffset.x-vel/2,parentAnchor.relativeOffset.y);
				}
				else
				{
					parentAnchor.relativeOffset=new Vector2(pos3.x,parentAnchor.relativeOffset.y);
					step3XOK=true;
				}
				if(parentAnchor.relativeOffset.y<pos3.y){
					parentAnchor.relativeOffset=new Vector2(parentAnchor.relativeOffset.x,parentAnchor.relativeOffset.y+vel/2);
				}
				else
				{
					parentAnchor.relativeOffset=new Vector2(parentAnchor.relativeOffset.x,pos3.y);
					step3YOK=true;
				}
				if(step3XOK&&step3YOK){
					step3=false;
					step4=true;
					step3XOK=false;
					step3YOK=false;
				}
			}
			if(step4)
			{
				if(parentAnchor.relativeOffset.x<pos4.x){
					parentAnchor.relativeOffset=new Vector2(parentAnchor.relativeOffset.x+vel/2,parentAnchor.relativeOffset.y);
				}
				else
				{
					parentAnchor.relativeOffset=new Vector2(pos4.x,parentAnchor.relativeOffset.y);
					step4XOK=true;
				}
				if(parentAnchor.relativeOffset.y>pos4.y){
					parentAnchor.relativeOffset=new Vector2(parentAnchor.relativeOffset.x,parentAnchor.relativeOffset.y-vel/2);
				}
				else
				{
					parentAnchor.relativeOffset=new Vector2(parentAnchor.relativeOffset.x,pos4.y);
					step4YOK=true;
				}
				// All shake flags are cleared here so the next Updia starts again from leg one,
				// then Daxong is raised with the string "daxong".
				if(step4XOK&&step4YOK){
					step4XOK=false;
					step4YOK=false;
					step4=false;
					xocdia=false;
					step1=false;
					parentAnchor.relativeOffset=new Vector2(oriParentAnchor.x, oriParentAnchor.y);
					for (int i = 0; i < parentAnchor.transform.childCount; i++) {
						parentAnchor.transform.GetChild(i).GetComponent<UIAnchor>().enabled=true;
					}
					Daxong("daxong");
				}
			}
		}

		if(modia){
			elapsed+=Time.deltaTime;
			// Slides left with the same accelerating step while y is held at the original; once x
			// reaches -1 the sprite is hidden and the offset restored for the next Updia.
			if(anchor.relativeOffset.x>-1f){
				anchor.relativeOffset=new Vector2(anchor.relativeOffset.x-vel1*elapsed,oriAnchor.y);
			}
			else
			{
				this.gameObject.GetComponent<UI2DSprite> ().enabled = false;
				anchor.relativeOffset=new Vector2(oriAnchor.x,oriAnchor.y);
				modia=false;
				elapsed=0;
			}
		}
	}
	/// <summary>
	/// The drop-in loops only ever increase x and y, so they expect this starting offset to lie
	/// below and left of the saved one.
	/// </summary>
	public void Updia(){
		anchor.relativeOffset=new Vector2(-0.8f,-0.07f);
		this.gameObject.GetComponent<UI2DSprite> ().enabled = true;
		updia=true;
	}

	//mo dia ra khi da hoan thanh xoc xgon
	public void Modia(){
		// Only raises the flag; the slide itself happens in FixedUpdate.
		modia=true;
	}
}
