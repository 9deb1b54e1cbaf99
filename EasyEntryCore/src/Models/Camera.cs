/*
 * Describes a device camera by its platform id and type. The display name is the type's enum name,
 * so Front gives "Front".
 */
namespace EasyEntry.Core.Models
{
    public class Camera
    {
        public string Name
        {
            get { return CameraType.ToString(); }
        }

        public string Id { get; set; }

        public CameraType CameraType { get; set; }
    }
}
