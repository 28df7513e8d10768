namespace DorsaTra.Modules.MotorProgram.BusinessLogic
{
	/// <summary>
	/// Represents the outcome of an operation.
	/// </summary>
	public struct OperationSuccess
	{
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="OperationSuccess"/> is success.
		/// </summary>
		/// <value>
		///   <c>true</c> if success; otherwise, <c>false</c>.
		/// </value>
		public bool Success { get; set; }

		/// <summary>
		/// Gets or sets the additional information.
		/// </summary>
		/// <value>
		/// The additional information.
		/// </value>
		public string AdditionalInfo { get; set; }
	}

}
