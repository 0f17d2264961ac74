using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ControllerManager : MonoBehaviour {

	public HandType handType;

	public bool uiControl = false;

	//레이저 오브젝트
	public GameObject laser;
	Vector3 laserFixAngle = new Vector3(10, 0, 0);
	Vector3 hidePos = new Vector3(0, -1000, 0);

	public GameObject pointer;

	Vector3 rightControllerPos = new Vector3(0.2f,-0.4f,0.2f);
	Vector3 leftControllerPos = new Vector3(-0.2f, -0.4f, 0.2f);

	Canvas canvas;
	GraphicRaycaster gr;

	//터치 포인트 
	PointerEventData ped;

	GameObject focusObj;
	GameObject prevFocusObj;



	public bool down;
	public bool up;
	bool prevDown;

	float mouseToPlaneMinDistance;
	float controllerToPlaneMinDistance;

	void Awake()
	{
		// One event data object is reused for every UI raycast this controller makes.
		ped = new PointerEventData(EventSystem.current);

		// 컨트롤러에서 3도 / 6도 관련하여 손을 설정해주어야 한다.

		//6도
		if(!Setting.for3DoF)
		{
			//우선 오른손이 UI 컨트롤 핸드가 되도록 한다.
			if (handType == HandType.right)
			{
				SetUIHand(handType);
			}
		}
		else //3도
		{
			//우선 오른손쪽이 주손인지 확인
			if (handType == HandType.right)
			{
				// In 3DoF only the dominant hand's controller stays active. The other one disables
				// itself.
				if (OVRInput.GetDominantHand() == OVRInput.Handedness.LeftHanded)
				{
					//주손이 아니면 이 컨트롤러는 쓰지 않겠다는 의미.
					gameObject.SetActive(false);
				}
				else
				{
					//주손이면 UI를 조작할 수 있는 핸드가 되도록 한다.
					SetUIHand(handType);
				}
			}
			else //왼손일때
			{
				if (OVRInput.GetDominantHand() == OVRInput.Handedness.RightHanded)
				{
					//주손이 아니면 이 컨트롤러는 쓰지 않겠다는 의미.
					gameObject.SetActive(false);
				}
				else
				{
					//주손이면 UI를 조작할 수 있는 핸드가 되도록 한다.
					SetUIHand(handType);
				}
			}
		}







	}

	public void SetUIHand(HandType h)
	{
		// currentUIHand is shared, so this also takes UI control away from the other controller.
		SceneManager.currentUIHand = h;

		if (handType != SceneManager.currentUIHand)
		{
			uiControl = false;
		}
		

		// Clearing the press state stops a held trigger from firing up or click on the new hand.
		up = false;
		down = false;
		prevDown = false;

	}

	void Update()
	{ 


		if (SceneManager.currentUIHand == handType)
		{
			if(!uiControl)
			{
				// The laser is re-parented only once, on the frame this hand gains control.
				laser.transform.parent = transform;
				laser.transform.localPosition = Vector3.zero;
				laser.transform.localEulerAngles = laserFixAngle;

				uiControl = true;
			}
		}
		if (SceneManager.scene != Scene.title)
		{
			//컨트롤러의 움직임&회전을 추가한다.
			//6도 : 위치값도 가져오기
			if (!Setting.for3DoF)
			{
				//오른손
				if (handType == HandType.right)
				{
					transform.localPosition = OVRInput.GetLocalControllerPosition(OVRInput.Controller.RHand);
					transform.localRotation = OVRInput.GetLocalControllerRotation(OVRInput.Controller.RHand);
				}
				//왼손
				else
				{

					transform.localPosition = OVRInput.GetLocalControllerPosition(OVRInput.Controller.LHand);
					transform.localRotation = OVRInput.GetLocalControllerRotation(OVRInput.Controller.LHand);
				}

			}
			else
			{
				
				//오른손
				if (handType == HandType.right)
				{
					// Each frame starts from a fixed offset per hand, then is pushed 0.1 forward
					// along the controller's rotation.
					transform.localPosition = rightControllerPos;
					transform.localRotation = OVRInput.GetLocalControllerRotation(OVRInput.Controller.RHand);
				}
				//왼손
				else
				{
					transform.localPosition = leftControllerPos;
					transform.localRotation = OVRInput.GetLocalControllerRotation(OVRInput.Controller.LHand);
				}
				transform.Translate(Vector3.forward * 0.1f);



			}



		}
		else
		{
			// A controller that has no role here is parked far below the scene.
			transform.localPosition = hidePos;
			transform.localEulerAngles = Vector3.zero;
		}

		// down and up are recomputed each frame. up is true only on the frame after the trigger is
		// released.
		up = false;
		down = false;

		//UI 조작 판별
		if (SceneManager.currentUIHand == handType)
		{
			//오른손 UI 조작
			if (handType == HandType.right)
			{
				// The trigger counts as held above half travel, from either the legacy axis or the
				// OVR axis.
				if (Input.GetAxis("Axis 10") > 0.5f || OVRInput.Get(OVRInput.RawAxis1D.RIndexTrigger) > 0.5f)
				{
					down = true;
				}
				else if (prevDown)
				{
					up = true;
				}

				//상대 쪽 컨트롤러를 당기면 UI 조작권을 넘겨준다.
				if (Input.GetAxis("Axis 9") > 0.5f || OVRInput.Get(OVRInput.RawAxis1D.LIndexTrigger) > 0.5f)
				{
					SetUIHand(HandType.left);
				}
			}
			else //왼손 UI 조작
			{
				
				if (Input.GetAxis("Axis 9") > 0.5f || OVRInput.Get(OVRInput.RawAxis1D.LIndexTrigger) > 0.5f)
				{
					down = true;
				}
				else if(prevDown)
				{
					up = true;
				}

				//상대 쪽 컨트롤러를 당기면 UI 조작권을 넘겨준다.
				if (Input.GetAxis("Axis 10") > 0.5f || OVRInput.Get(OVRInput.RawAxis1D.RIndexTrigger) > 0.5f)
				{
					SetUIHand(HandType.right);
				}
			}


			Vector3 forward = laser.transform.TransformDirection(Vector3.forward);

			// RaycastAll returns every hit within 100 units, in no guaranteed order.
			RaycastHit[] hit = Physics.RaycastAll(laser.transform.position, forward, 100f);

			pointer.SetActive(false);

			//타이틀 씬
			if (SceneManager.scene != Scene.play)
			{
				for (int i = 0; i < hit.Length; i++)
				{
					RaycastHit h = hit[i];

					//터치에 닿은 모든 UI 요소를 담을 리스트
					List<RaycastResult> results = new List<RaycastResult>();

					//닿은 해당 게임 오브젝트에서 유아이 캔버스가 있는지 판별한다.
					canvas = h.transform.GetComponent<Canvas>();

					if (canvas != null)
					{
						pointer.SetActive(true);
						pointer.transform.position = h.point;
						pointer.transform.eulerAngles = h.transform.eulerAngles;
						 
						gr = canvas.GetComponent<GraphicRaycaster>();

						// Camera.current is null outside rendering, so the main camera projects the
						// hit point; without one this frame sends no UI events.
						if (Camera.main != null)
						{
							//에디터에서의 레이캐스팅 문제
							Vector2 pointerPos = Camera.main.WorldToScreenPoint(h.point);

							ped.position = pointerPos;
							ped.pressPosition = pointerPos;

							gr.Raycast(ped, results);

							// If nothing is hit, every previously focused element gets up, exit,
							// deselect and cancel.
							if (results.Count == 0)
							{
								if (prevFocusObjGUI.Count > 0)
								{
									for (int k = 0; k < prevFocusObjGUI.Count; k++)
									{
										ExecuteEvents.Execute(prevFocusObjGUI[k], ped, ExecuteEvents.pointerUpHandler);
										ExecuteEvents.Execute(prevFocusObjGUI[k], ped, ExecuteEvents.pointerExitHandler);
										ExecuteEvents.Execute(prevFocusObjGUI[k], ped, ExecuteEvents.deselectHandler);
										ExecuteEvents.Execute(prevFocusObjGUI[k], ped, ExecuteEvents.cancelHandler);
									}
								}
								prevFocusObjGUI.Clear();
							}
							else
							{
								//이전 포커스 되어있던 오브젝트들과 현재 포커스 되어있는 오브젝트를 비교하여
								// 이전 포커스 대상이 현재 포커스 오브젝트에 없을 시 포커스 해제를 실행한다.
								for (int j = 0; j < prevFocusObjGUI.Count; j++)
								{
									bool isNotFound = true;

									for (int k = 0; k < results.Count; k++)
									{
										if (prevFocusObjGUI[j] == results[k].gameObject)
										{
											isNotFound = false;
											break;
										}
									}

									//이전 포커스를 찾지 못했을 경우, 포커스를 해제시킨다.
									if (isNotFound == true)
									{
										ExecuteEvents.Execute(prevFocusObjGUI[j], ped, ExecuteEvents.pointerUpHandler);
										ExecuteEvents.Execute(prevFocusObjGUI[j], ped, ExecuteEvents.pointerExitHandler);
										ExecuteEvents.Execute(prevFocusObjGUI[j], ped, ExecuteEvents.deselectHandler);
										ExecuteEvents.Execute(prevFocusObjGUI[j], ped, ExecuteEvents.cancelHandler);
									}

								}

								prevFocusObjGUI.Clear();


								//현재 포커스 되어있는 것들을 이벤트에 알맞게 실행시켜준다.
								for (int j = 0; j < results.Count; j++)
								{
									//다운이든 발동이든 이전에 포커스가 되어있는지 여부는 알필요가 없다.

									if (down)
									{
										//다운 이벤트 체크
										ExecuteEvents.Execute(results[j].gameObject, ped, ExecuteEvents.pointerDownHandler);
									}
									else if (up)
									{
										//업 이벤트 체크
										//시작 -> 다운 -> 업 -> 클릭 -> 해제 -> 취소 -> 드래그 엔드
										ExecuteEvents.Execute(results[j].gameObject, ped, ExecuteEvents.pointerUpHandler);
										ExecuteEvents.Execute(results[j].gameObject, ped, ExecuteEvents.pointerClickHandler);
										ExecuteEvents.Execute(results[j].gameObject, ped, ExecuteEvents.deselectHandler);
										ExecuteEvents.Execute(results[j].gameObject, ped, ExecuteEvents.cancelHandler);
										ExecuteEvents.Execute(results[j].gameObject, ped, ExecuteEvents.endDragHandler);
									}
									else
									{
										//포커스 이벤트 체크
										ExecuteEvents.Execute(results[j].gameObject, ped, ExecuteEvents.pointerEnterHandler);
									}

									//포커스되어있는 리스트에 넣어준다.
									prevFocusObjGUI.Add(results[j].gameObject);
								}


							}

						}
					}
				}
			}
			else //게임 씬
			{

				//6도 일때는  UI이벤트 실행하지 못하도록
				if(Setting.for3DoF)
				{
					// 100 is the ray length and also marks that no MousePlane was hit.
					if (hit.Length > 0)
					{
						//마우스 평면으로부터 최소거리
						mouseToPlaneMinDistance = 100f;

						//컨트롤러 평면으로부터 최소거리
						controllerToPlaneMinDistance = 100f;


						//마우스 평면과의 거리를 계산하여 가장 최소거리를 찾는다.
						for (int i = 0; i < hit.Length; i++)
						{
							RaycastHit h = hit[i];

							// The plane hit nearest its parent's centre decides how far the
							// controller moves.
							if (h.transform.tag == "MousePlane")
							{
								float distance = Vector3.Distance(h.point, h.transform.parent.position);

								//최소 거리를 계산해서 설정해준다.
								if (distance < mouseToPlaneMinDistance)
								{
									mouseToPlaneMinDistance = distance;
									controllerToPlaneMinDistance = Vector3.Distance(h.point, transform.position);
								}
							}
						}

						//컨트롤러와 평면의 거리가 있는지 확인한다.
						if (controllerToPlaneMinDistance != 100f)
						{
							//거리만큼 컨트롤러와의 거리 좁힘.
							transform.Translate(Vector3.forward*(controllerToPlaneMinDistance-0.38f));

						}

					}

				}

			}
			// prevDown is updated only while this hand holds UI control.
			prevDown = down;

		}



	}

	//gui
	List<GameObject> prevFocusObjGUI = new List<GameObject>();
}
