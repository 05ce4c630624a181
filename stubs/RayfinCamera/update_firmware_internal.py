# Stand-in for the maker's update_firmware_internal.py, the camera's script that flashes a media data partition image
# (the updater pushes it to /system/subcimaging/python/): writes the image into the stand-in camera's partition, ROOT/.camera/mediad.
import os, shutil, sys

os.makedirs('.camera', exist_ok=True)
shutil.copyfile(sys.argv[1], '.camera/mediad')
print('wrote %d bytes to the media data partition' % os.path.getsize('.camera/mediad'))
