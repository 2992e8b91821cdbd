/// <summary>
/// Carries a GL texture id and size from Object3D.createInstance to Primitive.setTexture.
/// </summary>
class Texture:Object3D
{
	/*constructor*/
	public Texture(){}
}
