/*
 * Dresses the rider, a male or a female model.
 */
namespace Fenrivel.Customization {
public class CharacterCustomization : BaseCustomization {
	protected override bool IsModelOfThis(EModelType modelType) {
		return _assetCollection.IsHumanoidModel(modelType);
	}
}
}
