#!/bin/bash
# Starts a local OpenSSH server on 127.0.0.1:22 that plays the RTU for 007 (RTU Security Manager).
# Test account (fixed, local only): user "rtutest", password "rtutest-pw", home /home/velvatixLX
# (the RTU folder the program reads and writes over SFTP). RTU_USER / RTU_PASSWORD override both;
# the tests read the same variables with the same defaults.
# Needs root. Installs openssh-server only when sshd is missing; does nothing more when the port answers.
set -euo pipefail
user="${RTU_USER:-rtutest}"
pass="${RTU_PASSWORD:-rtutest-pw}"
if [ ! -x /usr/sbin/sshd ]; then
	apt-get update
	DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends openssh-server
fi
if ! id "$user" >/dev/null 2>&1; then
	useradd -M -d /home/velvatixLX -s /bin/sh "$user"
fi
mkdir -p /home/velvatixLX
chown "$user" /home/velvatixLX
chmod 755 /home/velvatixLX
echo "$user:$pass" | chpasswd
if (exec 3<>/dev/tcp/127.0.0.1/22) 2>/dev/null; then
	echo "rtu-sshd: 127.0.0.1:22 already answers (account $user)"
	exit 0
fi
ssh-keygen -A >/dev/null
mkdir -p /run/sshd
conf=/etc/ssh/rtu-sshd_config
cat >"$conf" <<CONF
ListenAddress 127.0.0.1:22
PasswordAuthentication yes
KbdInteractiveAuthentication no
PermitRootLogin no
AllowUsers $user
UsePAM yes
Subsystem sftp internal-sftp
PidFile /run/rtu-sshd.pid
CONF
/usr/sbin/sshd -f "$conf"
for _ in $(seq 50); do
	(exec 3<>/dev/tcp/127.0.0.1/22) 2>/dev/null && { echo "rtu-sshd: listening on 127.0.0.1:22 (account $user, home /home/velvatixLX)"; exit 0; }
	sleep 0.1
done
echo "rtu-sshd: sshd did not start" >&2
exit 1
