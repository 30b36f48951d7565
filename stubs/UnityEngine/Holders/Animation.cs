// Stand-in for UnityEngine's Animator: parameters, layer weights, IK targets and the state last played are kept; nothing animates.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

	public class RuntimeAnimatorController : Object
	{
		internal RuntimeAnimatorController() { }
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		static string Short(string n) => n != null && n.StartsWith("Base Layer.") ? n.Substring(11) : n;
		public bool IsName(string name) => state != null && Short(state) == Short(name);
	}

	public class Animator : Behaviour
	{
		// Runtime state, kept outside the fields so that Instantiate doesn't share or copy it (as in Unity).
		static readonly ConditionalWeakTable<Animator, Dictionary<string, object>> table = new ConditionalWeakTable<Animator, Dictionary<string, object>>();
		internal Dictionary<string, object> values => table.GetOrCreateValue(this);

		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public bool logWarnings { get; set; } = true;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public void SetTrigger(string name) => values["p:" + name] = true;
		public void ResetTrigger(string name) => values["p:" + name] = false;
		public void SetBool(string name, bool value) => values["p:" + name] = value;
		public void SetFloat(string name, float value) => values["p:" + name] = value;
		public void SetInteger(string name, int value) => values["p:" + name] = value;

		public void Play(string stateName) => Play(stateName, -1, 0f);
		public void Play(string stateName, int layer, float normalizedTime) => values["s:" + Math.Max(0, layer)] = stateName;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
			new AnimatorStateInfo { state = values.TryGetValue("s:" + layerIndex, out var s) ? (string)s : null };

		public void SetLayerWeight(int layerIndex, float weight) => values["w:" + layerIndex] = weight;
		public float GetLayerWeight(int layerIndex) => values.TryGetValue("w:" + layerIndex, out var w) ? (float)w : layerIndex == 0 ? 1f : 0f;

		public void SetIKPositionWeight(AvatarIKGoal goal, float value) => values["ik:positionWeight" + goal] = value;
		public void SetIKRotationWeight(AvatarIKGoal goal, float value) => values["ik:rotationWeight" + goal] = value;
		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) => values["ik:position" + goal] = goalPosition;
		public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) => values["ik:rotation" + goal] = goalRotation;
	}
}
