using UnityEngine;

public interface IPoolable {

	void PreLaunch(); // Start execution, sets refernces

	void OnLaunch(Vector3 pos, Quaternion rot); // The actural launch, position and rotation reset to default

	void OnReset(); // dissable gameobject

	/// <summary>
	/// The return meaning is not fixed by the contract; implementers must agree with callers.
	/// </summary>
	bool OnChecker();

}
