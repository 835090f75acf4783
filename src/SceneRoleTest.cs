/*
 * Test character controller that moves the role over a floor layer named Map, relative to a
 * camera's facing, with W, A, S and D, cross-fading between the idle and run animations. Start
 * caps the frame rate at 60 and snaps the role onto the floor by a downward raycast. Each moving
 * frame computes a step, faces it, moves through the CharacterController and then re-snaps the
 * height to the floor.
 */
using UnityEngine;

public class SceneRoleTest : MonoBehaviour {
    public Camera tarCamera;
    private Transform mRoleTF;
    private Transform mTarCamera;
    private CharacterController mRoleCC;
    private Animation mRoleAn;

    private string mCurAn = "idle";
    private Vector3 mDirection;
    private Vector3 mCurPos;
    private Vector3 mTarPos;
    public float speed = 6;

	// Use this for initialization
	void Start () {
        if (tarCamera == null)
        {
            Debug.LogError("No target camera mRoleTF.");
            return;
        }
        Application.targetFrameRate = 60;
        mRoleCC = this.GetComponent<CharacterController>();
        mRoleAn = this.GetComponent<Animation>();
        mRoleTF = this.transform;
        mTarPos = Vector3.zero;
        float yPos = GetFloorY(mRoleTF.position.x, mRoleTF.position.z);
        mRoleTF.position = new Vector3(mRoleTF.position.x, yPos, mRoleTF.position.z);
        mCurPos = mRoleTF.position;
        mRoleAn.CrossFade(mCurAn);
        mTarCamera = tarCamera.transform;
	}
	
	// Update is called once per frame
	void Update () {
        bool isMove = false;

        // Keys do not combine: each pressed key overwrites mDirection, so D wins over A, A over S,
        // and S over W.
        if (Input.GetKey(KeyCode.W))
        { 
            // The camera's forward includes its pitch; only x and z go into the facing target,
            // while Move gets the full vector and the height is reset afterwards.
            mDirection = mTarCamera.forward * Time.deltaTime * speed;
            isMove =true;
        }

        if (Input.GetKey(KeyCode.S))
        {
            mDirection = -mTarCamera.forward * Time.deltaTime * speed;
            isMove = true;
        }

        if (Input.GetKey(KeyCode.A))
        {
            mDirection = -mTarCamera.right * Time.deltaTime * speed;
            isMove = true;
        }

        if (Input.GetKey(KeyCode.D))
        {
            mDirection = mTarCamera.right * Time.deltaTime * speed;
            isMove = true;
        }

        if (isMove)
        {
            if (mCurAn != "run")
            {
                mCurAn = "run";
                mRoleAn.CrossFade(mCurAn);
            }
            
            mTarPos.x = mCurPos.x + mDirection.x;
            mTarPos.y = mCurPos.y;
            mTarPos.z = mCurPos.z + mDirection.z;
            // Looking at a point at the current height turns the role toward the step without
            // tilting it.
            mRoleTF.LookAt(mTarPos);
            // GetFloorY returns 0 when the ray hits nothing, so a step with no Map ground below is
            // refused, after the role has already turned and switched to run.
            if (GetFloorY(mTarPos.x, mTarPos.z) == 0)
            {
                return;
            }
            mRoleCC.Move(mDirection);
            mCurPos.x = mRoleTF.position.x;
            mCurPos.y = GetFloorY(mRoleTF.position.x, mRoleTF.position.z);
            mCurPos.z = mRoleTF.position.z;
            // Writing the position after Move replaces the controller's vertical result with the
            // raycast floor height.
            mRoleTF.position = mCurPos;
        }
        else
        {
            if (mCurAn != "idle")
            {
                mCurAn = "idle";
                mRoleAn.CrossFade("idle");
                // The direction is cleared only when switching to idle.
                mDirection = Vector3.zero;
            }
        }
	}
    float GetFloorY(float x, float z)
    {
        float height = 0;
        // The mask holds only the Map layer; the ray starts at height 500 and reaches 500 units
        // down, so ground below 0 or above 500 is missed and 0 is returned.
        LayerMask layer = 1 << LayerMask.NameToLayer("Map");
        Ray ray = new Ray(new Vector3(x, 500, z), Vector3.down);
        RaycastHit hit;
        if(Physics.Raycast(ray, out hit, 500, layer.value))
        {
            height = hit.point.y;
        }
        return height;
    }
}
