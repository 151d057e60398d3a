/*
 * A discrete Markov chain: a state probability vector stepped forward by a row-stochastic
 * transition matrix.
 */
using UnityEngine;

namespace Evolution.Weather
{
	public class MarkovModel
	{		
		float[,] m_transitions;
		float[] m_probabilities;
		public MarkovModel(float[] initialStateDistributionMatrix, float[,] transitions)
		{
			m_probabilities=initialStateDistributionMatrix;
			m_transitions=transitions;
			// The result is ignored, so an invalid matrix is still stored and only a warning is
			// logged.
			IsValid(m_transitions);
		}

		public float[] Probabilities{get{return m_probabilities;}}
		/// <summary>
		/// An invalid matrix is rejected here and the previous one is kept.
		/// </summary>
		public float[,] Transitions{get{return m_transitions;}set{if(IsValid(value))m_transitions=value;}}

		public static bool IsValid(float[,] matrix)
		{

			for (int r=0; r < matrix.GetLength(0); r++)
			{
				float sum=0;
				for (int c=0; c < matrix.GetLength(1); c++)
				{
					sum+=matrix[r,c];
				}
				// Approximate float comparison, so rows such as 0.1+0.2+0.7 still count as
				// adding up to 1.
				if(!Mathf.Approximately(sum,1))
				{
					Debug.LogWarning("MARKOV MODEL: Rows of transition matrix must equal 1!");
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Evaluates and generates the probability vector based on current model parameters.
		/// </summary>
		/// <returns>Probability vector</returns>
		public float[] Evaluate()
		{
			if(m_probabilities==null||m_transitions==null)
				return null;
			
			float[] ret=new float[m_probabilities.Length];

			for (int r=0; r<m_transitions.GetLength(0); r++)
			{
				float sum=0;
				for (int c=0; c < m_probabilities.Length; c++)
				{
					// Row vector times matrix: with p=[1,0] and rows [0.9,0.1],[0.5,0.5], the
					// result is [0.9,0.1], and the next step gives [0.86,0.14].
					sum+=m_probabilities[c]*m_transitions[c,r];
				}
				ret[r]=sum;
			}
			// The stored vector is replaced, so each call advances the chain one step.
			m_probabilities=ret;
			return m_probabilities;
		}
	}

}
