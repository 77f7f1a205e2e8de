/*
 * Declares a view contract for showing, updating, resolving and hiding progress.
 */
namespace Sylevik {
	public interface IProgressView {
		void Display();
		void DisplayResult(bool success);
		void SetProgress(float progress);
		void Hide();
	}
}
