namespace Sylevik.ScoreKeeper {
	public delegate void OnObjectiveCompleted(IObjective objective);

	public interface IObjective {
		event OnObjectiveCompleted onCompleted;
		bool Check();
		/// <summary>
		/// Checks the objective against the given dictionary instead of the default one.
		/// </summary>
		bool Check(VariantDictionary dictionary);
		/// <summary>
		/// Listen and StopListening should be called in matching pairs on the same score keeper.
		/// </summary>
		void Listen(ScoreKeeperBase scoreKeeper);
		void StopListening(ScoreKeeperBase scoreKeeper);

		/// <summary>
		/// <para>Calculate the progress of a dictionary to determine the percentage complete. For example, if a numeric comparison
		/// of less than 100 is made on a value of 50, then the percent complete should be 50.</para>
		/// 
		/// <para>This is useful to show progression on an objective, such as showing that the player
		/// collected 14/20 coins by communicating the percent complete values.</para>
		/// </summary>
		/// <returns>The percent complete.</returns>
		/// <param name="dictionary">Dictionary to check against.</param>
		float GetPercentComplete(VariantDictionary dictionary);

		/// <summary>
		/// Weight of this objective when combined with others in a total completion value.
		/// </summary>
		float CompletionWeight { get; }
	}
}
