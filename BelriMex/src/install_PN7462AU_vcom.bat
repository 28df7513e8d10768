@echo off
rem Installs the virtual COM port driver of the NXP PN7462AU NFC reader. The driver package
rem (PN7462AU_vcom.inf and the files it names) is expected beside this script.
pnputil -i -a "%~dp0PN7462AU_vcom.inf"
exit /b %errorlevel%
