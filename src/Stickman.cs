/*
 * Serializable data classes with no methods, holding settings edited in the inspector. They cover
 * knockback parameters, a simple cutscene offset and zoom, and an interactable's drawing type.
 * CutsceneInstruction bundles per-kind detail objects for stickmen, animators, the camera and
 * messages, plus music queues, an audio clip, method calls and objects to enable or disable. Any
 * effect these values have comes from code that reads them.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serializable lets Unity store these plain classes inside the components that hold them and show
/// their fields in the inspector, so every class here carries it.
/// </summary>
[Serializable]
public class KnockBack {
	public bool			active;
	public float 		force;
	public bool 		useVectorToTarget;
	public Vector3		direction;
	public bool			supressY;
}

[Serializable]
public class SimpleCutscene {
	public bool			enabled;
	public Vector3		targetOffset				= Vector3.zero;
	public float		zoomLevel					= 0.5f;
}

[Serializable]
public class InteractableData {
	public DrawingType	drawingType;
	public bool			enabled;
}

[Serializable]
public class CutsceneInstruction {
	public CutsceneInstructionType	instructionType;
	public float					time;
	public string					comment;
	public bool						waitForFinish;
	public MusicQueue[]				queueMusic;
	public MusicQueue[]				dequeueMusic;
	public StickmanInstructionInfo	stickmanInfo;
	public AnimatorInstructionInfo	animInfo;
	public CameraInstructionInfo	cameraInfo;
	public MessengerInfo			messengerInfo;

	public AudioClip							audioClip;
	/// <summary>
	/// The three lists start empty rather than null, so an instance made in code can be iterated or
	/// added to at once.
	/// </summary>
	public List<EventDelegate>					callMethods							= new List<EventDelegate>();
	public List<GameObject>						enable								= new List<GameObject>();
	public List<GameObject>						disable								= new List<GameObject>();
}

[Serializable]
public class CameraInstructionInfo {
	public CameraCutsceneAction	state;
	public bool					enableMovement;
	public CinematicTarget		targetType;
	public Transform			targetTransform;
	public Vector3				targetPosition;
	public Vector3				offset;
	public CameraTransitionType	transition;
	public float				shakeAmount;
	public float				shakeDuration;
	/// <summary>
	/// Initializers give the starting values of a newly created instance, for example zoom 1 and
	/// orthographic size 5.
	/// </summary>
	public float				zoom						= 1f;
	public float				targetOrthoSize				= 5f;
	public bool					letterbox					= true;
	public float				cameraSpeed					= 1f;
	public bool					preventDamage				= true;
	public bool					preventDrawing				= true;
}

[Serializable]
public class StickmanInstructionInfo {
	public StickmanType								stickmanType;
	/// <summary>
	/// Defaults to Walk, so a new stickman instruction starts out as a walk step.
	/// </summary>
	public StickmanCutsceneAction					type						= StickmanCutsceneAction.Walk;
	public StickmanInstructionWalkInfo				walkInfo;
	public StickmanInstructionActionInfo			actionInfo;
	public StickmanInstructionSpeechInfo			speechInfo;
	public StickmanInstructionChangeDrawingInfo		drawingInfo;
}

[Serializable]
public class StickmanInstructionWalkInfo {
	public Transform			walkTarget;
	public Vector2				walkPosition;
	public bool					teleport;
	public float				walkSpeed	= 1f;
}

[Serializable]
public class StickmanInstructionActionInfo {
	public StickmanAction		action						= StickmanAction.Idle;
}

[Serializable]
public class StickmanInstructionSpeechInfo {
	public bool					show						= true;
	/// <summary>
	/// Multiline makes the inspector show a multi-line box for the speech text, which starts empty
	/// rather than null.
	/// </summary>
	[Multiline]
	public string				text						= string.Empty;
	public float				bubbleSize					= 1f;
	public int					fontSize					= 48;
	public string				specialState				= string.Empty;
	public bool					showSpecial;
	public int					specialIndex;
	public bool					hideSpecial;
	public SpeechBubbleTextEffect	textEffect;
}

[Serializable]
public class StickmanInstructionChangeDrawingInfo {
	public StickmanVariant		npcVariant;
}

[Serializable]
public class AnimatorInstructionInfo {
	public AnimatorCutsceneAction	type;
	public GameObject				target;
	public bool						animBool;
	public bool						useSkipTrigger;
	public float					animFloat;
	public int						animInt;
	public string					animVarName					= string.Empty;
}

[Serializable]
public class MessengerInfo {
	public string				key;
	public string				message;
}

[Serializable]
public class SoundList {
	public List<AudioClip>		clips;
}
