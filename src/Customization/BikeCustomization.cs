/*
 * Dresses the bike.
 */
namespace Fenrivel.Customization {
public class BikeCustomization : BaseCustomization {
	protected override bool IsModelOfThis(EModelType modelType) {
		// Needs Initialize to have set _assetCollection first; the catalogue decides which model
		// types are bikes.
		return _assetCollection.IsBikeModel(modelType);
	}
}
}
