/*
 * Builds tweens on the Sequence API that write interpolated values into Unity materials or into
 * properties of arbitrary objects. MaterialExtensions starts a new sequence through
 * Sequencer.RunNew for each call and animates a material's main color or a named color, vector or
 * float shader property. PropertyExtensions instead appends a step to a sequence the caller
 * already holds and writes through a setter found by reflection. In every case ThenAnimate feeds a
 * progress value t into a lambda that blends start and end with Lerp, or Slerp for rotations. Each
 * animation comes in three overloads: an IntervalFunction enum, an Evaluator passed straight
 * through, or an AnimationCurve.
 */
using System;
using System.Reflection;
using Sylevik.Sequences;
using UnityEngine;
using UnityEngine.UI;

namespace Sylevik.Sequences.Extensions {

	/// <summary>
	/// Every method here returns the sequence produced by Sequencer.RunNew with one animate step
	/// added, so further steps can be chained onto the returned value.
	/// </summary>
	public static class MaterialExtensions {
		#region  Color

		/// <summary>
		/// Converts the enum with GetEvaluator and forwards to the evaluator overload, so both
		/// entry points run the same lambda; Linear applies when no function is given.
		/// </summary>
		public static Sequence AnimateColor(this Material material,
			Color startColor, Color endColor,
			float duration, IntervalFunction valueFunction = IntervalFunction.Linear) {
				return AnimateColor(material, startColor, endColor, duration, valueFunction.GetEvaluator());
		}

		public static Sequence AnimateColor(this Material material,
			Color startColor, Color endColor,
			float duration, IntervalFunctionExtensions.Evaluator valueFunctionEvaluator) {
				return Sequencer
					.RunNew()
					.ThenAnimate((t) => {
						// Runs once per step with the progress value t. Color.Lerp clamps t to the
						// range 0 to 1 and blends each channel: red (1,0,0,1) to blue (0,0,1,1) at
						// t = 0.25 gives (0.75,0,0.25,1). A curve or evaluator that overshoots to
						// 1.2 therefore still yields plain blue.
						material.color = Color.Lerp(startColor, endColor, t);
					}, duration, valueFunctionEvaluator);
		}

		/// <summary>
		/// No duration parameter: ThenAnimate receives only the curve, so any timing it uses comes
		/// from that curve.
		/// </summary>
		public static Sequence AnimateColor(this Material material,
			Color startColor, Color endColor, AnimationCurve curve) {
				return Sequencer
					.RunNew()
					.ThenAnimate((t) => {
						material.color = Color.Lerp(startColor, endColor, t);
					}, curve);
		}

		public static Sequence AnimateColorTo(this Material material,
			Color endColor,
			float duration, IntervalFunction valueFunction = IntervalFunction.Linear) {
				// The start color is read once, when this method is called, not when the step
				// first runs; if the color changes in between, the animation begins from the
				// earlier captured value.
				Color startColor = material.color;
				return AnimateColor(material, startColor, endColor, duration, valueFunction);
		}

		public static Sequence AnimateColorTo(this Material material,
			Color endColor,
			float duration, IntervalFunctionExtensions.Evaluator valueFunctionEvaluator) {
				Color startColor = material.color;
				return AnimateColor(material, startColor, endColor, duration, valueFunctionEvaluator);
		}

		public static Sequence AnimateColorTo(this Material material,
			Color endColor, AnimationCurve curve) {
				// Same capture rule as the duration overloads: the current color becomes the fixed
				// start before the curve step is built.
				Color startColor = material.color;
				return AnimateColor(material, startColor, endColor, curve);
		}

		#endregion

		#region  Color property


		/// <summary>
		/// Works like the main-color methods but targets a named shader property, so the same
		/// material can animate several colors independently.
		/// </summary>
		public static Sequence AnimateColorProperty(this Material material, string propertyName,
			Color startColor, Color endColor,
			float duration, IntervalFunction valueFunction = IntervalFunction.Linear) {
				return AnimateColorProperty(material, propertyName, startColor, endColor, duration, valueFunction.GetEvaluator());
		}

		public static Sequence AnimateColorProperty(this Material material, string propertyName,
			Color startColor, Color endColor,
			float duration, IntervalFunctionExtensions.Evaluator valueFunctionEvaluator) {
				return Sequencer
					.RunNew()
					.ThenAnimate((t) => {
						// The property name is passed on every write, one SetColor call per
						// animation step.
						material.SetColor(propertyName, Color.Lerp(startColor, endColor, t));
					}, duration, valueFunctionEvaluator);
		}

		public static Sequence AnimateColorProperty(this Material material, string propertyName,
			Color startColor, Color endColor, AnimationCurve curve) {
				return Sequencer
					.RunNew()
					.ThenAnimate((t) => {
						material.SetColor(propertyName, Color.Lerp(startColor, endColor, t));
					}, curve);
		}

		public static Sequence AnimateColorPropertyTo(this Material material, string propertyName,
			Color endColor,
			float duration, IntervalFunction valueFunction = IntervalFunction.Linear) {
				// GetColor supplies the start value from the same named property that will be
				// written, so the tween continues from what the material currently holds.
				Color startColor = material.GetColor(propertyName);
				return AnimateColorProperty(material, propertyName, startColor, endColor, duration, valueFunction);
		}

		public static Sequence AnimateColorPropertyTo(this Material material, string propertyName,
			Color endColor,
			float duration, IntervalFunctionExtensions.Evaluator valueFunctionEvaluator) {
				Color startColor = material.GetColor(propertyName);
				return AnimateColorProperty(material, propertyName, startColor, endColor, duration, valueFunctionEvaluator);
		}

		public static Sequence AnimateColorPropertyTo(this Material material,
			string propertyName, Color endColor, AnimationCurve curve) {
				Color startColor = material.GetColor(propertyName);
				return AnimateColorProperty(material, propertyName, startColor, endColor, curve);
		}

		#endregion

		#region  Vector property

		/// <summary>
		/// Vector4 properties are blended component by component, which suits shader values such as
		/// tiling or offset packed into four floats.
		/// </summary>
		public static Sequence AnimateVectorProperty(this Material material, string propertyName,
			Vector4 startValue, Vector4 endValue,
			float duration, IntervalFunction valueFunction = IntervalFunction.Linear) {
				return AnimateVectorProperty(material, propertyName, startValue, endValue, duration, valueFunction.GetEvaluator());
		}

		public static Sequence AnimateVectorProperty(this Material material, string propertyName,
			Vector4 startValue, Vector4 endValue,
			float duration, IntervalFunctionExtensions.Evaluator valueFunctionEvaluator) {
				return Sequencer
					.RunNew()
					.ThenAnimate((t) => {
						// Vector4.Lerp clamps t and blends each of x, y, z and w separately:
						// (0,0,1,1) to (2,4,1,1) at t = 0.5 gives (1,2,1,1).
						material.SetVector(propertyName, Vector4.Lerp(startValue, endValue, t));
					}, duration, valueFunctionEvaluator);
		}

		public static Sequence AnimateVectorProperty(this Material material, string propertyName,
			Vector4 startValue, Vector4 endValue, AnimationCurve curve) {
				return Sequencer
					.RunNew()
					.ThenAnimate((t) => {
						material.SetVector(propertyName, Vector4.Lerp(startValue, endValue, t));
					}, curve);
		}

		public static Sequence AnimateVectorPropertyTo(this Material material, string propertyName,
			Vector4 endValue,
			float duration, IntervalFunction valueFunction = IntervalFunction.Linear) {
				// Reads the current vector as the start, captured once at call time.
				Vector4 startValue = material.GetVector(propertyName);
				return AnimateVectorProperty(material, propertyName, startValue, endValue, duration, valueFunction);
		}

		public static Sequence AnimateVectorPropertyTo(this Material material, string propertyName,
			Vector4 endValue,
			float duration, IntervalFunctionExtensions.Evaluator valueFunctionEvaluator) {
				Vector4 startValue = material.GetVector(propertyName);
				return AnimateVectorProperty(material, propertyName, startValue, endValue, duration, valueFunctionEvaluator);
		}

		public static Sequence AnimateVectorPropertyTo(this Material material,
			string propertyName, Vector4 endValue, AnimationCurve curve) {
				// Curve variant of the same capture-then-forward pattern.
				Vector4 startValue = material.GetVector(propertyName);
				return AnimateVectorProperty(material, propertyName, startValue, endValue, curve);
		}

		#endregion

		#region  Float property

		/// <summary>
		/// Float shader properties follow the same three-overload layout as colors and vectors.
		/// </summary>
		public static Sequence AnimateFloatProperty(this Material material, string propertyName,
			float startValue, float endValue,
			float duration, IntervalFunction valueFunction = IntervalFunction.Linear) {
				return AnimateFloatProperty(material, propertyName, startValue, endValue, duration, valueFunction.GetEvaluator());
		}

		public static Sequence AnimateFloatProperty(this Material material, string propertyName,
			float startValue, float endValue,
			float duration, IntervalFunctionExtensions.Evaluator valueFunctionEvaluator) {
				return Sequencer
					.RunNew()
					.ThenAnimate((t) => {
						// Mathf.Lerp clamps t, so a property going from 0 to 10 is 3 at t = 0.3
						// and stays at 10 for any t above 1.
						material.SetFloat(propertyName, Mathf.Lerp(startValue, endValue, t));
					}, duration, valueFunctionEvaluator);
		}

		public static Sequence AnimateFloatProperty(this Material material, string propertyName,
			float startValue, float endValue, AnimationCurve curve) {
				return Sequencer
					.RunNew()
					.ThenAnimate((t) => {
						material.SetFloat(propertyName, Mathf.Lerp(startValue, endValue, t));
					}, curve);
		}

		public static Sequence AnimateFloatPropertyTo(this Material material, string propertyName,
			float endValue,
			float duration, IntervalFunction valueFunction = IntervalFunction.Linear) {
				// GetFloat provides the start from the property's present value before the
				// sequence is built.
				float startValue = material.GetFloat(propertyName);
				return AnimateFloatProperty(material, propertyName, startValue, endValue, duration, valueFunction);
		}

		public static Sequence AnimateFloatPropertyTo(this Material material, string propertyName,
			float endValue,
			float duration, IntervalFunctionExtensions.Evaluator valueFunctionEvaluator) {
				float startValue = material.GetFloat(propertyName);
				return AnimateFloatProperty(material, propertyName, startValue, endValue, duration, valueFunctionEvaluator);
		}

		public static Sequence AnimateFloatPropertyTo(this Material material,
			string propertyName, float endValue, AnimationCurve curve) {
				// The curve overload captures its start value the same way.
				float startValue = material.GetFloat(propertyName);
				return AnimateFloatProperty(material, propertyName, startValue, endValue, curve);
		}

		#endregion

	}

	/// <summary>
	/// Unlike MaterialExtensions, these methods add a step to the sequence passed in and return
	/// whatever ThenAnimate returns, so they can sit in the middle of a chain.
	/// </summary>
	public static class PropertyExtensions {

		#region  Float property

		/// <summary>
		/// CreateDelegate needs a signature that matches the setter: one float parameter and no
		/// return value. A property of another type, such as double, makes the binding throw.
		/// </summary>
		private delegate void FloatSetter(float val);

		public static Sequence ThenAnimateFloat(this Sequence sequence,
			object target, string propertyName,
			float startValue, float endValue,
			float duration, IntervalFunction valueFunction = IntervalFunction.Linear) {
				return ThenAnimateFloat(sequence, target, propertyName, startValue, endValue, duration, valueFunction.GetEvaluator());
		}

		public static Sequence ThenAnimateFloat(this Sequence sequence, object target, string propertyName,
			float startValue, float endValue,
			float duration, IntervalFunctionExtensions.Evaluator valueFunctionEvaluator) {

				// Searches public and non-public instance properties. GetSetMethod with no
				// argument returns only a public setter, so a property with a non-public setter
				// gives null here. A name that matches no property makes GetProperty return null,
				// and the chained call then throws NullReferenceException.
				MethodInfo setter = target
					.GetType()
					.GetProperty(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
					.GetSetMethod();

				// Binds the setter to this target once, so each animation step is a direct
				// delegate call rather than a reflective invoke. Lookup and binding happen when
				// this method is called, so type mismatches throw here and not during playback.
				FloatSetter setValue = (FloatSetter) Delegate.CreateDelegate(typeof(FloatSetter), target, setter);

				return sequence
					.ThenAnimate((t) => {
						// The lambda captures the bound delegate and both endpoints, so later
						// changes to the target's property do not change where the animation
						// starts or ends.
						setValue(Mathf.Lerp(startValue, endValue, t));
					}, duration, valueFunctionEvaluator);
		}

		public static Sequence ThenAnimateFloat(this Sequence sequence, object target, string propertyName,
			float startValue, float endValue, AnimationCurve curve) {
				// Repeats the reflection lookup of the evaluator overload, with the same failure
				// cases for a missing property or a non-public setter.
				MethodInfo setter = target.GetType()
					.GetProperty(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
					.GetSetMethod();

				FloatSetter setValue = (FloatSetter) Delegate.CreateDelegate(typeof(FloatSetter), target, setter);

				return sequence
					.ThenAnimate((t) => {
						// Clamped blend, with timing taken from the curve.
						setValue(Mathf.Lerp(startValue, endValue, t));
					}, curve);
		}

		#endregion

		#region  Vector2 property

		/// <summary>
		/// Must match a setter taking one Vector2, or CreateDelegate fails.
		/// </summary>
		private delegate void Vector2Setter(Vector2 val);

		public static Sequence ThenAnimateVector2(this Sequence sequence,
			object target, string propertyName,
			Vector2 startValue, Vector2 endValue,
			float duration, IntervalFunction valueFunction = IntervalFunction.Linear) {
				return ThenAnimateVector2(sequence, target, propertyName, startValue, endValue, duration, valueFunction.GetEvaluator());
		}

		public static Sequence ThenAnimateVector2(this Sequence sequence,
			object target, string propertyName,
			Vector2 startValue, Vector2 endValue,
			float duration, IntervalFunctionExtensions.Evaluator valueFunctionEvaluator) {

				MethodInfo setter = target
					.GetType()
					.GetProperty(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
					.GetSetMethod();

				// Closed delegate over target; creation throws if the property type is not exactly
				// Vector2.
				Vector2Setter setValue = (Vector2Setter) Delegate.CreateDelegate(typeof(Vector2Setter), target, setter);

				return sequence
					.ThenAnimate((t) => {
						// Vector2.Lerp clamps t; (0,0) to (4,2) at t = 0.25 gives (1,0.5).
						setValue(Vector2.Lerp(startValue, endValue, t));
					}, duration, valueFunctionEvaluator);
		}

		public static Sequence ThenAnimateVector2(this Sequence sequence, object target, string propertyName,
			Vector2 startValue, Vector2 endValue, AnimationCurve curve) {
				MethodInfo setter = target
					.GetType()
					.GetProperty(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
					.GetSetMethod();

				Vector2Setter setValue = (Vector2Setter) Delegate.CreateDelegate(typeof(Vector2Setter), target, setter);

				return sequence
					.ThenAnimate((t) => {
						setValue(Vector2.Lerp(startValue, endValue, t));
					}, curve);
		}

		#endregion

		#region  Vector3 property

		/// <summary>
		/// Must match a setter taking one Vector3.
		/// </summary>
		private delegate void Vector3Setter(Vector3 val);

		public static Sequence ThenAnimateVector3(this Sequence sequence,
			object target, string propertyName,
			Vector3 startValue, Vector3 endValue,
			float duration, IntervalFunction valueFunction = IntervalFunction.Linear) {
				return ThenAnimateVector3(sequence, target, propertyName, startValue, endValue, duration, valueFunction.GetEvaluator());
		}

		public static Sequence ThenAnimateVector3(this Sequence sequence,
			object target, string propertyName,
			Vector3 startValue, Vector3 endValue,
			float duration, IntervalFunctionExtensions.Evaluator valueFunctionEvaluator) {

				MethodInfo setter = target
					.GetType()
					.GetProperty(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
					.GetSetMethod();

				// Binding to target happens once; a Vector2 or Vector4 property with this name
				// makes the cast path throw during creation.
				Vector3Setter setValue = (Vector3Setter) Delegate.CreateDelegate(typeof(Vector3Setter), target, setter);

				return sequence
					.ThenAnimate((t) => {
						// Component-wise clamped blend; for positions this moves along the
						// straight line between the two points.
						setValue(Vector3.Lerp(startValue, endValue, t));
					}, duration, valueFunctionEvaluator);
		}

		public static Sequence ThenAnimateVector3(this Sequence sequence, object target, string propertyName,
			Vector3 startValue, Vector3 endValue, AnimationCurve curve) {
				MethodInfo setter = target
					.GetType()
					.GetProperty(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
					.GetSetMethod();

				Vector3Setter setValue = (Vector3Setter) Delegate.CreateDelegate(typeof(Vector3Setter), target, setter);

				return sequence
					.ThenAnimate((t) => {
						setValue(Vector3.Lerp(startValue, endValue, t));
					}, curve);
		}

		#endregion

		#region  Vector4 property

		/// <summary>
		/// Must match a setter taking one Vector4.
		/// </summary>
		private delegate void Vector4Setter(Vector4 val);

		public static Sequence ThenAnimateVector4(this Sequence sequence,
			object target, string propertyName,
			Vector4 startValue, Vector4 endValue,
			float duration, IntervalFunction valueFunction = IntervalFunction.Linear) {
				return ThenAnimateVector4(sequence, target, propertyName, startValue, endValue, duration, valueFunction.GetEvaluator());
		}

		public static Sequence ThenAnimateVector4(this Sequence sequence,
			object target, string propertyName,
			Vector4 startValue, Vector4 endValue,
			float duration, IntervalFunctionExtensions.Evaluator valueFunctionEvaluator) {

				MethodInfo setter = target
					.GetType()
					.GetProperty(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
					.GetSetMethod();

				Vector4Setter setValue = (Vector4Setter) Delegate.CreateDelegate(typeof(Vector4Setter), target, setter);

				return sequence
					.ThenAnimate((t) => {
						// Each of the four components is blended independently with t clamped.
						setValue(Vector4.Lerp(startValue, endValue, t));
					}, duration, valueFunctionEvaluator);
		}

		public static Sequence ThenAnimateVector4(this Sequence sequence, object target, string propertyName,
			Vector4 startValue, Vector4 endValue, AnimationCurve curve) {
				MethodInfo setter = target
					.GetType()
					.GetProperty(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
					.GetSetMethod();

				Vector4Setter setValue = (Vector4Setter) Delegate.CreateDelegate(typeof(Vector4Setter), target, setter);

				return sequence
					.ThenAnimate((t) => {
						setValue(Vector4.Lerp(startValue, endValue, t));
					}, curve);
		}

		#endregion

		#region  Color property

		/// <summary>
		/// Must match a setter taking one Color; a Color32 property does not fit this signature.
		/// </summary>
		private delegate void ColorSetter(Color val);

		public static Sequence ThenAnimateColor(this Sequence sequence,
			object target, string propertyName,
			Color startValue, Color endValue,
			float duration, IntervalFunction valueFunction = IntervalFunction.Linear) {
				return ThenAnimateColor(sequence, target, propertyName, startValue, endValue, duration, valueFunction.GetEvaluator());
		}

		public static Sequence ThenAnimateColor(this Sequence sequence,
			object target, string propertyName,
			Color startValue, Color endValue,
			float duration, IntervalFunctionExtensions.Evaluator valueFunctionEvaluator) {

				MethodInfo setter = target
					.GetType()
					.GetProperty(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
					.GetSetMethod();

				ColorSetter setValue = (ColorSetter) Delegate.CreateDelegate(typeof(ColorSetter), target, setter);

				return sequence
					.ThenAnimate((t) => {
						// Same channel-wise clamped blend as the material color methods, applied
						// through the reflected setter.
						setValue(Color.Lerp(startValue, endValue, t));
					}, duration, valueFunctionEvaluator);
		}

		public static Sequence ThenAnimateColor(this Sequence sequence, object target, string propertyName,
			Color startValue, Color endValue, AnimationCurve curve) {
				MethodInfo setter = target
					.GetType()
					.GetProperty(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
					.GetSetMethod();

				ColorSetter setValue = (ColorSetter) Delegate.CreateDelegate(typeof(ColorSetter), target, setter);

				return sequence
					.ThenAnimate((t) => {
						setValue(Color.Lerp(startValue, endValue, t));
					}, curve);
		}

		#endregion

		#region  Quaternion property

		/// <summary>
		/// Must match a setter taking one Quaternion.
		/// </summary>
		private delegate void QuaternionSetter(Quaternion val);

		public static Sequence ThenAnimateQuaternion(this Sequence sequence,
			object target, string propertyName,
			Quaternion startValue, Quaternion endValue,
			float duration, IntervalFunction valueFunction = IntervalFunction.Linear) {
				return ThenAnimateQuaternion(sequence, target, propertyName, startValue, endValue, duration, valueFunction.GetEvaluator());
		}

		public static Sequence ThenAnimateQuaternion(this Sequence sequence,
			object target, string propertyName,
			Quaternion startValue, Quaternion endValue,
			float duration, IntervalFunctionExtensions.Evaluator valueFunctionEvaluator) {

				MethodInfo setter = target.GetType()
					.GetProperty(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
					.GetSetMethod();

				QuaternionSetter setValue = (QuaternionSetter) Delegate.CreateDelegate(typeof(QuaternionSetter), target, setter);

				return sequence
					.ThenAnimate((t) => {
						// Slerp interpolates on the sphere of rotations rather than blending
						// components, so the rotation turns at an even angular rate and stays
						// normalized; t is clamped.
						setValue(Quaternion.Slerp(startValue, endValue, t));
					}, duration, valueFunctionEvaluator);
		}

		public static Sequence ThenAnimateQuaternion(this Sequence sequence, object target, string propertyName,
			Quaternion startValue, Quaternion endValue, AnimationCurve curve) {
				MethodInfo setter = target
					.GetType()
					.GetProperty(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
					.GetSetMethod();

				QuaternionSetter setValue = (QuaternionSetter) Delegate.CreateDelegate(typeof(QuaternionSetter), target, setter);

				return sequence
					.ThenAnimate((t) => {
						// Curve-driven version of the same spherical blend.
						setValue(Quaternion.Slerp(startValue, endValue, t));
					}, curve);
		}

		#endregion

	}


}
