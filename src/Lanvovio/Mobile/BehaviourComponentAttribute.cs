using System;

namespace Lanvovio.Mobile
{
	/// <summary>
	/// Names the component type a behaviour is meant to be attached to. It only documents the
	/// behaviour; BehaviourGenericBase decides which parents are accepted.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public sealed class BehaviourComponentAttribute : Attribute
	{
		public Type TargetType
		{
			get;
			private set;
		}

		public BehaviourComponentAttribute(Type targetType)
		{
			TargetType = targetType;
		}
	}
}
